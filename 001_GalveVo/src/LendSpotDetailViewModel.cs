/*
 * Backs a lend-spot detail view. It holds one SpotsLendInfo and exposes a single tap command whose
 * string argument picks the action. "navi" hands the current spot to the platform service for
 * navigation. Any other argument offers to dial the spot's contact phone after a confirmation
 * dialog. The command reads SpotInfo when it runs, so the spot must be set before a tap.
 */
using System;
using GalveVo.Extensions;
using Xamarin.Forms;
using Acr.UserDialogs;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;
using XLabs.Platform.Services;

namespace GalveVo
{
    public class LendSpotDetailViewModel :ViewModel
    {
        public LendSpotDetailViewModel()
        {

        }

        SpotsLendInfo _spotInfo;

        /// <summary>
        /// Setting this raises a change notification through SetProperty, so bound fields refresh.
        /// The tap command reads the value at run time rather than capturing it.
        /// </summary>
        public SpotsLendInfo SpotInfo
        {
            get
            {
                return _spotInfo;
            }

            set
            {
                SetProperty (ref _spotInfo, value);
            }
        }

        Command<string> _tapCommand;
        public Command<String> CellTapCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding shares the
                // same instance.
                return _tapCommand ?? (_tapCommand = new Command<string> (
                    execute: (async str =>
                        {
                            // Equals is exact and case-sensitive: only "navi" navigates, while
                            // "Navi" or any other text goes down the dialling path.
                            if (str.Equals ("navi"))
                            {
                                DependencyService.Get<CNServiceInterface> ().NavitoSpotLend (this.SpotInfo);
                                return;
                            }

                            try
                            {
                                // Asterisks and hyphens become commas in the dialled string, e.g.
                                // "021-1234*56" becomes "021,1234,56". A missing number lands in
                                // the outer catch.
                                var telephone = SpotInfo.contactPhone.Replace ("*", ",").Replace ("-", ",");
                                // The phone service comes from the XLabs resolver. When the
                                // resolver yields null, the tap does nothing at all.
                                var phone = Resolver.Resolve<IPhoneService>();

                                if (phone != null)
                                {
                                    var confirmResult = await UserDialogs.Instance.ConfirmAsync (new ConfirmConfig
                                        {
                                            Title = string.Format ("拨打电话:{0}?", telephone),
                                            OkText = "拨打",
                                            CancelText = "取消"
                                        });
                                    // Cancelling the dialog ends the tap without dialling.
                                    if (confirmResult)
                                    {
                                        try
                                        {
                                            phone.DialNumber (telephone);
                                        }
                                        catch (Exception)
                                        {
                                            // The inner catch handles dialling failures; the outer
                                            // one covers the number, resolving the service and the dialog.
                                            UserDialogs.Instance.ShowError ("电话拨打失败", 1);
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                UserDialogs.Instance.ShowError ("电话拨打失败", 1);
                            }
                        })
                    ));
            }
        }


    }
}
