/*
 * Keeps every duration recorded under each named point for the life of the process, and hands out
 * copies of them. All three methods take the same lock, so recording, listing and clearing never
 * interleave.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// Guarda em memória (por processo) os tempos medidos em cada ponto, para depuração.
    /// </summary>
    public static class ControlaTempoResposta
    {
        private static readonly object trava = new object();
        private static readonly Dictionary<string, List<long>> medidas = new Dictionary<string, List<long>>();

        public static void RegistraMedida(string ponto, long milissegundos)
        {
            lock (trava)
            {
                // The first sample for a point creates its list. A null point throws from the
                // dictionary.
                if (!medidas.TryGetValue(ponto, out var tempos))
                    medidas[ponto] = tempos = new List<long>();
                tempos.Add(milissegundos);
            }
        }

        public static List<DepuraTempoRespostaModel> ListaMedidasDeTempo()
        {
            lock (trava)
            {
                // ToList copies each sample list, so the returned result does not change when
                // later samples arrive.
                return medidas.Select(m => new DepuraTempoRespostaModel
                {
                    Ponto = m.Key,
                    Quantidade = m.Value.Count,
                    TempoProcessamento = m.Value.ToList()
                }).ToList();
            }
        }

        public static void ZeraMedicoes()
        {
            lock (trava)
            {
                medidas.Clear();
            }
        }
    }
}
