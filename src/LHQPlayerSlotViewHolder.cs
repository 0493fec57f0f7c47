/*
 * Holds a filled slot's row and writes a projection's position, name, salary and points into its
 * four text views.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LHQPlayerSlotViewHolder : RecyclerView.ViewHolder
    {
        TextView position;
        TextView name;
        TextView salary;
        TextView fpts;

        public LHQPlayerSlotViewHolder(View itemView) : base(itemView)
        {
            position = itemView.FindViewById<TextView>(Resource.Id.player_position);
            name = itemView.FindViewById<TextView>(Resource.Id.player_name);
            salary = itemView.FindViewById<TextView>(Resource.Id.player_salary);
            fpts = itemView.FindViewById<TextView>(Resource.Id.player_fpts);
        }

        public void BindView(IProjection proj)
        {
            position.Text = proj.position;
            name.Text = proj.name;
            // An int prints with no group separators, so 7100 gives "$7100".
            salary.Text = "$" + proj.salary;
            // Rounds to one decimal: 31.5 stays "31.5" and 28 gives "28.0". The current culture
            // sets the decimal mark.
            fpts.Text = proj.fpts.ToString("0.0");
        }
    }
}
