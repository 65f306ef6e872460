/*
 * One result row of the desonerated ICMS transaction lookup: codes, state, category, CFO and
 * taxation numbers, and several descriptive strings.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaTransacaoICMSDesoneradoResult
    {
        public string Codigo { get; set; }
        public string Transacao { get; set; }
        public string Uf { get; set; }
        public int Categoria { get; set; }
        /// <summary>
        /// Categoria, Cfo and Tributacao are non-nullable ints, so they read as 0 when never set.
        /// </summary>
        public int Cfo { get; set; }
        public int Tributacao { get; set; }
        public string Situacao { get; set; }
        public string Tipo { get; set; }
        public string Subtipo { get; set; }
        public string Margem { get; set; }
        public string Referencia { get; set; }
    }
}
