#pragma warning disable 1591

namespace com.cynelin.co.app {
public partial class Resource {
    public partial class Attribute {
        static Attribute() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        private Attribute() {
        }
    }


    public partial class Boolean {
        // aapt resource value: 0x7f040000
        public const int abc_action_bar_embed_tabs = (int)0x7f040000;
        
        // aapt resource value: 0x7f040001
        public const int abc_config_actionMenuItemAllCaps = (int)0x7f040001;
        
        // aapt resource value: 0x7f040002
        public const int mtrl_btn_textappearance_all_caps = (int)0x7f040002;
        
        static Boolean() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        private Boolean() {
        }
    }
}
}
#pragma warning restore 1591
