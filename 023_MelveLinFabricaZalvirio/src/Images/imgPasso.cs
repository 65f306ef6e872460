namespace MelveLin.Fabrica.Zalvirio.Images
{
    // The pictures of the six steps printed at the head of each step column of the mechanic's
    // checklist. The resource that held the images is not in the repository, so the blank image the
    // reports print in place of a missing logo stands for each of them.
    public class imgPasso1
    {
        public static byte[] Get => global::MelveLin.Geral.Images.LogoEmBranco;
    }

    public class imgPasso2
    {
        public static byte[] Get => global::MelveLin.Geral.Images.LogoEmBranco;
    }

    public class imgPasso3
    {
        public static byte[] Get => global::MelveLin.Geral.Images.LogoEmBranco;
    }

    public class imgPasso4
    {
        public static byte[] Get => global::MelveLin.Geral.Images.LogoEmBranco;
    }

    public class imgPasso5
    {
        public static byte[] Get => global::MelveLin.Geral.Images.LogoEmBranco;
    }

    public class imgPasso6
    {
        public static byte[] Get => global::MelveLin.Geral.Images.LogoEmBranco;
    }
}
