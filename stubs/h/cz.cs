// Stand-in for the hidden-string holder h.cz (the resource names and strings of the program); the real texts are not part of this
// source. Each member returns its own name.
namespace h
{
    internal static class cz
    {
        internal static string 슟시() { return "슟시"; }
        internal static string 슬() { return "슬"; }
        internal static string 싃() { return "싃"; }
        internal static string 싋슓() { return "싋슓"; }
        internal static string 싋슱() { return "싋슱"; }
        internal static string 싋슴() { return "싋슴"; }
        internal static string 싋슶() { return "싋슶"; }
        internal static string 싋슽() { return "싋슽"; }
        internal static string 싋슿() { return "싋슿"; }
        internal static string 싋싄() { return "싋싄"; }
        internal static string 싋싵() { return "싋싵"; }
        internal static string 싋싶() { return "싋싶"; }
        internal static string 싋싿() { return "싋싿"; }
        internal static string 싋쌀() { return "싋쌀"; }
        internal static string 싋쌂() { return "싋쌂"; }
        internal static string 싋쌄() { return "싋쌄"; }
        internal static string 싋쌉() { return "싋쌉"; }
        internal static string 싲() { return "싲"; }
        internal static string 싲슘() { return "싲슘"; }
        internal static string 싲슦() { return "싲슦"; }
        internal static string 싲슪() { return "싲슪"; }
        internal static string 싲슱() { return "싲슱"; }
        internal static string 싲싆() { return "싲싆"; }
        internal static string 싲싌() { return "싲싌"; }
        internal static string 싲싔() { return "싲싔"; }
        internal static string 싲실() { return "싲실"; }
        internal static string 싲심() { return "싲심"; }
        internal static string 싲싴() { return "싲싴"; }
        internal static string 싲싸() { return "싲싸"; }
        internal static string 싲쌀() { return "싲쌀"; }
        internal static string 싷슐() { return "싷슐"; }
        internal static string 싷슘() { return "싷슘"; }
        internal static string 싷슜() { return "싷슜"; }
        internal static string 싷슝() { return "싷슝"; }
        internal static string 싷슞() { return "싷슞"; }
        internal static string 싷슦() { return "싷슦"; }
        internal static string 싷슧() { return "싷슧"; }
        internal static string 싷슫() { return "싷슫"; }
        internal static string 싷슭() { return "싷슭"; }
        internal static string 싷슮() { return "싷슮"; }
        internal static string 싷슳() { return "싷슳"; }
        internal static string 싷슷() { return "싷슷"; }
        internal static string 싷슸() { return "싷슸"; }
        internal static string 싷싀() { return "싷싀"; }
        internal static string 싷싃() { return "싷싃"; }
        internal static string 싷싆() { return "싷싆"; }
        internal static string 싷싇() { return "싷싇"; }
        internal static string 싷싎() { return "싷싎"; }
        internal static string 싷싑() { return "싷싑"; }
        internal static string 싷싓() { return "싷싓"; }
        internal static string 싷싖() { return "싷싖"; }
        internal static string 싷싗() { return "싷싗"; }
        internal static string 싷싘() { return "싷싘"; }
        internal static string 싷싛() { return "싷싛"; }
        internal static string 싷시() { return "싷시"; }
        internal static string 싷싟() { return "싷싟"; }
        internal static string 싷신() { return "싷신"; }
        internal static string 싷싧() { return "싷싧"; }
        internal static string 싷싱() { return "싷싱"; }
        internal static string 싷싴() { return "싷싴"; }
        internal static string 싷싸() { return "싷싸"; }
        internal static string 싻() { return "싻"; }
        internal static string 싾슦() { return "싾슦"; }
        internal static string 싾슺() { return "싾슺"; }
        internal static string 싾싌() { return "싾싌"; }
        internal static string 싾싡() { return "싾싡"; }
        internal static string 쌇싏() { return "쌇싏"; }
    }
}
