/*
 * Plain data holder with two string and two integer properties and no behavior.
 */
namespace MelveLin.Infra
{
    public class SignalRModel
    {
        public string usuario { get; set; }
        public string sistema { get; set; }
        public int empresa { get; set; }
        public int revenda { get; set; }

    }
}
