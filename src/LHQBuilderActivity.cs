/*
 * Shows the builder screen: a progress bar while loading and a slot list refreshed each time the
 * view model's isLoading becomes false. A toast appears when showError is set.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    [Activity(MainLauncher = true)]
    public class LHQBuilderActivity : Activity, IObserver
    {
        LHQBuilderViewModel viewModel;
        ProgressBar loading;
        RecyclerView slots;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_lhq_builder);
            loading = FindViewById<ProgressBar>(Resource.Id.lhq_loading);
            slots = FindViewById<RecyclerView>(Resource.Id.lhq_slots);

            viewModel = new LHQBuilderViewModel();
            slots.SetAdapter(new LHQSlotsRecyclerAdapter(this));
            viewModel.isLoading.Observe(this, this);
            viewModel.InitializeSlateData();
        }

        public void OnChanged(Java.Lang.Object value)
        {
            // The observed value must be a Java.Lang.Boolean; any other type throws on the cast.
            bool isLoading = ((Java.Lang.Boolean)value).BooleanValue();
            loading.Visibility = isLoading ? ViewStates.Visible : ViewStates.Gone;
            // While loading, the list is not refreshed; only the progress bar is shown.
            if (isLoading)
            {
                return;
            }

            if (viewModel.showError)
            {
                Toast.MakeText(this, "Today's slates could not be loaded", ToastLength.Long).Show();
            }
            // Runs after an error too, so the list shows whatever slots exist at that point.
            slots.GetAdapter().NotifyDataSetChanged();
        }
    }
}
