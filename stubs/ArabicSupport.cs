// Stand-in for the ArabicSupport text library: PopUpObject imports the namespace and calls nothing.
namespace ArabicSupport {
    public static class ArabicFixer { }
}
