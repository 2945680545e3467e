namespace TalroVel.Properties {
    internal sealed partial class Resources {
        public static System.Drawing.Icon TalroVelPro8 {
            get {
                object obj = ResourceManager.GetObject("TalroVelPro8", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon VistaUAC48 {
            get {
                object obj = ResourceManager.GetObject("VistaUAC48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Tray48 {
            get {
                object obj = ResourceManager.GetObject("Tray48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Help48 {
            get {
                object obj = ResourceManager.GetObject("Help48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Cloud48 {
            get {
                object obj = ResourceManager.GetObject("Cloud48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Fog48 {
            get {
                object obj = ResourceManager.GetObject("Fog48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Mail48 {
            get {
                object obj = ResourceManager.GetObject("Mail48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Protocol48 {
            get {
                object obj = ResourceManager.GetObject("Protocol48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Log48 {
            get {
                object obj = ResourceManager.GetObject("Log48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon SequenceData48 {
            get {
                object obj = ResourceManager.GetObject("SequenceData48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Colors48 {
            get {
                object obj = ResourceManager.GetObject("Colors48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon External48 {
            get {
                object obj = ResourceManager.GetObject("External48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Update48 {
            get {
                object obj = ResourceManager.GetObject("Update48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Image Logo {
            get {
                object obj = ResourceManager.GetObject("Logo", resourceCulture);
                return ((System.Drawing.Image)(obj));
            }
        }
    }
}
