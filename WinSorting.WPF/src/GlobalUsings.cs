/*
 * Names the program's code uses for whole namespaces of the parts below it:
 * CommonService.MsgBoxService and Models.LoginAccount, for example.
 */
global using CommonService = ZensaLix.BusinessCommon.CommonService;
global using Models = ZensaLix.BusinessFramework.Models;
