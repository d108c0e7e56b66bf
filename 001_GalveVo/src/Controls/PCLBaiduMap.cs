/*
 * A map view that exposes its pause, resume, icon and search callbacks as public delegate fields;
 * OnPause and OnResume fire them only when a handler is attached.
 */
using System;
using Xamarin.Forms;
using GalveVo.Models;

namespace GalveVo.Controls
{
	public class PCLBaiduMap:View
	{
		public PCLBaiduMap ()
		{
			
		}

		public EventHandler Pause;
		public EventHandler Resume;

		public void OnPause()
		{
			if(Pause != null)
				Pause(this,new EventArgs());
		}
		public void OnResume()
		{
			if(Resume != null)
				Resume(this,new EventArgs());
		}
		public EventHandler<AssistEventArgs> AssistIconEvent;
		public EventHandler<MenuIconEventArgs> MenuIconEvent;
		public EventHandler<string> SearchBarEvent;
	}
	/// <summary>
	/// Carries the AssistIconType to AssistIconEvent handlers.
	/// </summary>
	public class AssistEventArgs:EventArgs
	{
		public AssistIconType AssistType {
			get;
			set;
		}
	}
	public class MenuIconEventArgs:EventArgs
	{
		public MenuIconModel MenuModel{ get; set; }
	}
}
