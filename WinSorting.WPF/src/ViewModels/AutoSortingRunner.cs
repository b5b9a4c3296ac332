/*
 * Turns scale readings into a matched order item and a countdown to sort-and-print. WeightChanged
 * restarts a stopwatch whenever the reading changes. Once the same reading arrives again after
 * StableWeightMilliSeconds, it subtracts any basket weight and takes the first unsorted item in
 * Items whose ordered amount lies within that item's percent tolerance. A match starts a
 * one-second timer whose ticks count CurrentSortingAndPrintTiming down and raise SortingAndPrint
 * at zero; a new reading or Reset cancels the countdown. Nothing happens unless IsRunning is true,
 * and timer ticks arrive on a thread-pool thread.
 */
using ZensaLix.Models.JsonModels.Sort;
using System;
using System.Collections.Generic;
using System.Linq;
using WinSorting.WPF.Utils;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Utils;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Timers;

namespace WinSorting.WPF.ViewModels
{
    public class AutoSortingRunner
    {
        private int currentSortingAndPrintTiming;
        private Stopwatch stopwatch;
        private Timer timer;
        public bool IsRunning { get; set; }
        /// <summary>
        /// Every assignment raises SortingTimingAction, so listeners see each tick and also every
        /// reset back to SortingAndPrintTiming.
        /// </summary>
        public int CurrentSortingAndPrintTiming
        {
            get => currentSortingAndPrintTiming; set
            {
                currentSortingAndPrintTiming = value;
                SortingTimingAction?.Invoke(CurrentSortingAndPrintTiming);
            }
        }
        /// <summary>
        /// Countdown length in one-second ticks. With 5, ticks one to five step the value to 4, 3,
        /// 2, 1, 0, and the sixth tick raises SortingAndPrint, about six seconds after the match.
        /// </summary>
        public int SortingAndPrintTiming { get; set; } = 5;
        public int StableWeightMilliSeconds { get; set; } = 500;
        public decimal CurrentWeight { get; set; }
        public List<CommodityDetail> Items { get; set; }
        public CommodityDetail MatchedItem { get; set; }

        public event EventHandler<CommodityDetail> MatchedItemChanged;
        public event EventHandler<CommodityDetail> SortingAndPrint;
        public event Action<int> SortingTimingAction;
        public AutoSortingRunner(int stableWeightMilliSeconds, int sortingAndPrintTiming)
        {
            StableWeightMilliSeconds = stableWeightMilliSeconds;
            SortingAndPrintTiming = sortingAndPrintTiming;
            CurrentSortingAndPrintTiming = sortingAndPrintTiming;
        }
        public AutoSortingRunner()
        {
            CurrentSortingAndPrintTiming = SortingAndPrintTiming;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Reset()
        {
            MatchedItem = null;
            CurrentWeight = 0;
            MatchedItemChanged?.Invoke(this, MatchedItem);
            stopwatch?.Reset();
            StopSortingAndPrintTiming();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void WeightChanged(decimal weight)
        {
            if (!IsRunning)
                return;

            // An empty scale clears the match once. While CurrentWeight is already 0, further zero
            // readings return without raising MatchedItemChanged again.
            if (weight <= 0)
            {
                if (CurrentWeight == 0) return;
                MatchedItem = null;
                CurrentWeight = 0;
                MatchedItemChanged?.Invoke(this, MatchedItem);
                stopwatch?.Reset();
                StopSortingAndPrintTiming();
                return;
            }

            // 当前重量不存在更新计时器
            if (weight != CurrentWeight)
            {
                // 新加入上一个商品未操作确认时

                if (stopwatch == null)
                    stopwatch = Stopwatch.StartNew();
                else
                    stopwatch.Restart();

                // 新放入匹配的商品，清除此前匹配商品信息
                if (MatchedItem != null)
                {
                    MatchedItem = null;
                    MatchedItemChanged?.Invoke(this, MatchedItem);
                }

                // Storing the reading sends the next identical reading to the stability branch
                // below.
                CurrentWeight = weight;
                CurrentSortingAndPrintTiming = SortingAndPrintTiming;
                StopSortingAndPrintTiming();

            }
            // 存在计时器时检查是否稳定，稳定则匹配商品
            else if (weight == CurrentWeight && stopwatch.ElapsedMilliseconds >= StableWeightMilliSeconds)
            {
                // Returns without touching the stopwatch, so a later identical reading retries
                // once Items is set.
                if (Items == null)
                    return;


                decimal basketWeight = 0;
                // 筐的重量
                var isBasket = ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
                if (isBasket != null && isBasket.id != 0)
                {
                    basketWeight = (decimal)AppConfigService.ParseBasketWeight(ContextService.GlobalContext.BasketTupleList);
                }


                // Net weight must be above the lower bound and at most the upper. Example:
                // order_amount 2, sort_num_threshold 5 and a basket of 0.3 give the range (1.9,
                // 2.1]. A reading of 2.35 nets 2.05 and matches, while 2.2 nets 1.9 and does not.
                var findItem = Items.FirstOrDefault(p => p.sort_status != "1"
                    && weight - basketWeight > p.order_amount.ToDecimal() * (1 - p.sort_num_threshold.ToDecimal() / 100)
                    && weight - basketWeight <= p.order_amount.ToDecimal() * (1 + p.sort_num_threshold.ToDecimal() / 100));
                MatchedItem = findItem == null ? null : findItem.Copy();
                // Resetting the stopwatch stops it at zero, so repeated identical readings fail
                // the stability check and neither rematch nor restart the countdown. actual_amount
                // keeps the gross reading, basket included.
                if (MatchedItem != null)
                {
                    // 关闭计时器
                    stopwatch.Reset();

                    // 显示确认操作按钮
                    MatchedItem.ShowOperationBtn = true;
                    MatchedItem.actual_amount = weight.ToString();

                    // 打印及分拣计时开始
                    StartSortingAndPrintTiming();
                }
                else
                {
                    // With no match, the next attempt waits a full stable period again.
                    stopwatch.Restart();
                }
                MatchedItemChanged?.Invoke(this, MatchedItem);
            }
        }
        /// <summary>
        /// 电子称计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CommodityDetail item;
            lock (this)
            {
                if (!IsRunning || !timer.Enabled)
                    return;

                // 计时结束
                if (CurrentSortingAndPrintTiming == 0)
                {
                    // The timer is stopped before the event is raised, so the handler is not called
                    // again on later ticks.
                    timer.Stop();
                    item = MatchedItem;
                }
                else
                {
                    CurrentSortingAndPrintTiming--;
                    if (CurrentSortingAndPrintTiming < 0)
                        CurrentSortingAndPrintTiming = 0;
                    return;
                }
            }

            // 调用分拣打印接口
            SortingAndPrint?.Invoke(this, item);
        }
        private void StartSortingAndPrintTiming()
        {
            // The timer is created on the first match and reused, so the Elapsed handler is
            // attached only once.
            if (timer == null)
            {
                timer = new Timer(1000);
                timer.Elapsed += Timer_Elapsed;
            }
            timer.Start();
        }
        private void StopSortingAndPrintTiming()
        {
            CurrentSortingAndPrintTiming = SortingAndPrintTiming;
            timer?.Stop();
        }
    }
}
