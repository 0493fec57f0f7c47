/*
 * Shows the manager's slot list in a RecyclerView, where each slot either holds a projection or is
 * empty. GetItemViewType sorts each slot into one of two view types by whether its projection is
 * null. OnCreateViewHolder then inflates the matching layout, and OnBindViewHolder casts the
 * holder to the same type and binds it.
 */
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using Android.Graphics;
using System.Collections.Generic;

namespace JallaTra.Android
{
    public class LHQSlotsRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type codes: -1 marks a slot with no projection and 1 marks a filled slot.
        /// </summary>
        const int EMPTY_SLOT = -1;
        const int PLAYER_SLOT = 1;
        Activity activity;
        List<IProjection> lockedPlayers = LHQManager.Manager.lockedPlayers;
        /// <summary>
        /// The manager's slot list is read once, when the adapter is constructed.
        /// </summary>
        List<LHQSlots> slots = LHQManager.Manager.current_slots;

        public LHQSlotsRecyclerAdapter(Activity activity)
        {
            this.activity = activity;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var lhqSlot = slots[position];
            // The holder casts below rely on this type matching the one OnCreateViewHolder was
            // given for the same slot.
            var type = GetItemViewType(position);

            switch (type)
            {
                case PLAYER_SLOT:
                    var proj = slots[position].proj;
                    ((LHQPlayerSlotViewHolder)holder).BindView(proj);
                    break;
                case EMPTY_SLOT:
                    ((LHQEmptySlotViewHolder)holder).BindView(lhqSlot);
                    break;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case EMPTY_SLOT:
                    var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.lhq_slot_item, parent, false);
                    return new LHQEmptySlotViewHolder(activity, v);

                case PLAYER_SLOT:
                    var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.lhq_locked_item, parent, false);
                    return new LHQPlayerSlotViewHolder(view);
            }

            // GetItemViewType only returns the two constants above, so it never leads here.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            // A slot counts as filled whenever its projection is set.
            if(slots[position].proj != null)
            {
                return PLAYER_SLOT;
            }

            return EMPTY_SLOT;
        }

        public override int ItemCount
        {
            // Yields 0 when either the manager or its slot list is null, so nothing is shown.
            get { return LHQManager.Manager?.current_slots?.Count ?? 0; }
        }

    }

}
