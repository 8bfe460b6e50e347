namespace DevExpress.UserSkins {
    //Helper class to reference the skin library assembly 
    public class LanbevelBlack {
        public LanbevelBlack() { }
        public string[] SkinInfo1 {
            get {
                // Skin name first, then the image resource prefix, including its trailing dot.
                return new string[] { "Lanbevel_Black_Skin", "lanbevel_black_skin." };
            }
        }
    }
}
