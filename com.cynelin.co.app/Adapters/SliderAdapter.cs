/*
 * Supplies the pages of a three-slide intro carousel to a ViewPager. Count comes from a fixed
 * table that maps each page position to a layout. InstantiateItem inflates the layout for a
 * position and adds it to the pager's container, and DestroyItem removes that same view. The
 * inflated view itself serves as the page's key object, so IsViewFromObject compares by reference.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using Object = Java.Lang.Object;
using Cynelin.Mobile.Business.Helpers;
using Resource = com.cynelin.co.app.Resource;
using System.Collections.Generic;

namespace com.cynelin.co.app.Adapters
{
    public class SliderAdapter : PagerAdapter
    {
        private LayoutInflater layoutInflater;
        private Context context;

        /// <summary>
        /// Keys are the page positions 0 to 2. InstantiateItem indexes by position directly, so the
        /// keys must stay contiguous from zero.
        /// </summary>
        private Dictionary<int, int> _carouselSlides = new Dictionary<int, int>
        {
            {0, Resource.Layout.IntroSlide1},
            {1, Resource.Layout.IntroSlide2},
            {2, Resource.Layout.IntroSlide3}
        };
	
		public SliderAdapter(Context context)
		{
			this.context = context;
		}

        public override bool IsViewFromObject(Android.Views.View view, Object @object)
        {

            return view == @object;
        }

        public override int Count
        {
            get
            {
                return _carouselSlides.Count;
            }
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            // The inflater is fetched from the context again for every page created.
            this.layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // Passing false keeps the inflater from attaching the view, because the next line adds
            // it to the container explicitly.
            Android.Views.View view = this.layoutInflater.Inflate(_carouselSlides[position], container, false);
            container.AddView(view);
            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            container.RemoveView((Android.Views.View)@object);
        }
    }
}
