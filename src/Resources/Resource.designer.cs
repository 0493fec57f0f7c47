// Kept by hand beside the layouts in Resources/layout: no Android build generates it here.
namespace JallaTra.Android
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int activity_lhq_builder = 0x7f0b0000;
            public const int lhq_locked_item = 0x7f0b0001;
            public const int lhq_slot_item = 0x7f0b0002;
        }

        public partial class Id
        {
            public const int lhq_loading = 0x7f080000;
            public const int lhq_slots = 0x7f080001;
            public const int player_fpts = 0x7f080002;
            public const int player_name = 0x7f080003;
            public const int player_position = 0x7f080004;
            public const int player_salary = 0x7f080005;
            public const int slot_position = 0x7f080006;
        }
    }
}
