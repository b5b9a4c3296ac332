/*
 * A category node in the category-and-commodity selection tree. Its checked state starts from the
 * global checked list. Its CheckedChanged handler pushes the new state down to every commodity in
 * CommodityList and recomputes the parent category's three-way state from the sibling
 * subcategories in ViewModel. It also adds this category to, or removes it from, the global
 * checked list.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WinSorting.WPF.ViewModels
{
    /// <summary>
    /// 最小分类商品
    /// </summary>
    public class CategoryWithCommodities : IdName
    {
        private ObservableCollection<UserOrderCommodity> _commodityList;
        public ProductSorttingViewModel ViewModel { get; set; }
        /// <summary>
        /// The getter creates an empty collection on first read without a change notification, so
        /// it never returns null; only the setter notifies.
        /// </summary>
        public ObservableCollection<UserOrderCommodity> CommodityList
        {
            get
            {
                if (_commodityList == null)
                {
                    _commodityList = new ObservableCollection<UserOrderCommodity>();
                }
                return _commodityList;
            }
            set
            {
                _commodityList = value; RaisePropertyChanged("CommodityList");
            }
        }
        public CategoryWithCommodities(string id)
        {
            type = "category";
            IsChecked = ContextService.GlobalContext.CheckedCategoryOrCommodityList.Any(p => p.id == id);
            open_commodity_multiple_sort_bool = ContextService.GlobalContext.GlobalConfig.open_commodity_multiple_sort_bool;
            CheckedChanged = isChecked =>
            {
                foreach (var comm in CommodityList)
                {
                    comm.IsChecked = isChecked;
                }
                // 更新父级选中状态
                var parent = ContextService.GlobalContext.CommodityCatalogList.Where(p => p.id == this.parentId).FirstOrDefault();
                // ViewModel must be set before a check change whenever a parent category is found.
                if (parent != null && ViewModel.SubCommodityCategory.Where(p => p.parentId == parent.id).Any())
                {
                    // Unset values count as unchecked. Example: with three subcategories under the
                    // parent, all checked gives true, none checked gives false, and two checked
                    // gives null.
                    if (ViewModel.SubCommodityCategory.Where(p => p.parentId == parent.id).All(p => p.IsChecked.GetValueOrDefault()))
                    {
                        parent.IsChecked = true;
                    }
                    else if (ViewModel.SubCommodityCategory.Where(p => p.parentId == parent.id).All(p => !p.IsChecked.GetValueOrDefault()))
                    {
                        parent.IsChecked = false;
                    }
                    else
                        parent.IsChecked = null;
                }

                // 流程与APP确定，若Category选中则全选其内部商品种类，反之依然
                if (isChecked.GetValueOrDefault())
                {
                    // The Any test keeps this category from being listed twice.
                    if (!ContextService.GlobalContext.CheckedCategoryOrCommodityList.Any(k => k.id == this.id))
                    {
                        ContextService.GlobalContext.CheckedCategoryOrCommodityList.Add(this);
                    }
                }
                else
                {
                    // exists is a lazy query that each Contains call re-runs against the list as
                    // it then stands, so every entry with this id is removed. Walking from the end
                    // keeps RemoveAt from shifting entries not yet visited.
                    var exists = ContextService.GlobalContext.CheckedCategoryOrCommodityList.Where(k => k.id == this.id);
                    for (var i = ContextService.GlobalContext.CheckedCategoryOrCommodityList.Count - 1; i >= 0; i--)
                    {
                        if (exists.Contains(ContextService.GlobalContext.CheckedCategoryOrCommodityList[i]))
                        {
                            ContextService.GlobalContext.CheckedCategoryOrCommodityList.RemoveAt(i);
                        }
                    }
                }
            };
        }
    }
}
