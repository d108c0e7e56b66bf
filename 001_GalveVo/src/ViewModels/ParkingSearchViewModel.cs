/*
 * Turns a parking search result into one flat, display-ready list. Setting SearchResult fills a
 * reused buffer with road parkings, then market parkings, and writes each item's title and status
 * text. It then publishes a fresh ObservableCollection through ParkingList. Selecting a row hands
 * that parking to the platform navigation service and clears the selection. PopupCommand closes
 * the top modal page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalveVo.Extensions;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace GalveVo.ViewModels
{
    public class ParkingSearchViewModel :ViewModel
    {
        public ParkingSearchViewModel ()
        {
            // The buffer is created here so the SearchResult setter can clear it without a null
            // check.
            _parkList = new List<CarParkingInfo>();

        }

        List<CarParkingInfo> _parkList;

        Command _popupCommand;
        public Command PopupCommand
        {
            get
            {

                return _popupCommand ?? (_popupCommand = new Command (
                    execute: () =>
                    {
                        Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                    ));
            }
        }


        ObservableCollection<CarParkingInfo> _parkingList;

        public ObservableCollection<CarParkingInfo> ParkingList
        {
            get
            {
                return _parkingList;
            }
            set
            {
                SetProperty (ref _parkingList, value);
            }

        }

        ParkingSearchResult _result;

        public ParkingSearchResult SearchResult
        {
            get
            {
                return _result;
            }

            set
            {

                _result = value;

                // Clearing first makes each new result replace the previous rows instead of adding
                // to them.
                _parkList.Clear ();

                foreach (var item in _result.roadParkings)
                {
                    // Road entries: openTime "8:00-20:00" gives "道路停车场(8:00-20:00)". parkSum "12"
                    // gives status "共12", and a blank parkSum gives an empty status.
                    item.CellTitle = "道路停车场(" + item.openTime + ")";
                    item.ParkingStatus = !string.IsNullOrWhiteSpace (item.parkSum)?"共" + item.parkSum:string.Empty;
                    _parkList.Add (item);
                }

                foreach (var item in _result.marketParkings)
                {
                    item.CellTitle = !string.IsNullOrWhiteSpace (item.carparkName) ? item.carparkName : string.Empty;
                    // Market entries: status 0 with SpotsNum "5" shows "空余5", and status 1 shows
                    // "已满". Any other status leaves ParkingStatus as it was.
                    switch (Convert.ToInt16(item.status))
                    {
                    case 0:
                        item.ParkingStatus = !string.IsNullOrWhiteSpace (item.SpotsNum)? "空余" + item.SpotsNum:string.Empty;
                        break;
                    case 1:
                        item.ParkingStatus = "已满";
                        break;
                    }

                    _parkList.Add (item);
                }

                // The new collection copies the buffer, so the next Clear leaves it intact.
                // Assigning it through SetProperty notifies ParkingList bindings.
                ParkingList = new ObservableCollection<CarParkingInfo> (_parkList);
            }
        }

        Command<ListView> _itemSelectCommand;

        public Command<ListView> SelectedItemCommand
        {
            get
            {
                return _itemSelectCommand ?? (_itemSelectCommand = new Command<ListView> (
                    execute: ((ListView listview) =>
                        {
                            // If clearing SelectedItem below triggers the command again, this
                            // check ends that null pass.
                            if (listview.SelectedItem == null)
                            {
                                return;
                            }

                            DependencyService.Get<CNServiceInterface> ().NaviToCarPaking (listview.SelectedItem as CarParkingInfo);

                            listview.SelectedItem = null;
                        })
                    ));
            }
        }


    }
}
