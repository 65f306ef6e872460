/*
 * Pairs Empresa, Revenda and printer numbers with a Socket that is visible only inside this
 * assembly.
 */
using System.Net.Sockets;

namespace MelveLin.Utils
{
    public class ImpressoraHostModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Impressora { get; set; }
        internal Socket Host { get; set; }
    }
}
