/*
 * Holds the row view for a slot with no player and shows only the slot's position text.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LHQEmptySlotViewHolder : RecyclerView.ViewHolder
    {
        Activity activity;
        TextView position;

        public LHQEmptySlotViewHolder(Activity activity, View itemView) : base(itemView)
        {
            this.activity = activity;
            position = itemView.FindViewById<TextView>(Resource.Id.slot_position);
        }

        public void BindView(LHQSlots slot)
        {
            // The slot's proj is not read here, even when it is set.
            position.Text = slot.position;
        }
    }
}
