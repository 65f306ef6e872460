/*
 * Holds a query filter: an optional date range, several lists each packed into one string, and
 * bool switches that read false unless set.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AcompanhamentoProvidenciasConsultaModel
    {
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        /// <summary>
        /// Usuarios, Revendas and the other string filters each carry many values in one string; no
        /// separator or format is fixed by this type.
        /// </summary>
        public string Usuarios { get; set; }
        public string OrigemDeTrafego { get; set; }
        public string ListaDeEventos { get; set; }
        public bool AgruparPorListaDeEventos { get; set; }
        public string Revendas { get; set; }
        public string SubtipoDeTrafego { get; set; }
        public string TimeDeVendas { get; set; }
        /// <summary>
        /// Every bool from Manual to AtualizacaoKM and the Apenas switches starts false, so a
        /// request that omits them sends them as off.
        /// </summary>
        public bool Manual { get; set; }
        public bool Pecas { get; set; }
        public bool Veiculos { get; set; }
        public bool Oficina { get; set; }
        public bool Telefone { get; set; }
        public bool Revisao { get; set; }
        public bool Seguro { get; set; }
        public bool Consorcio { get; set; }
        public bool AtualizacaoKM { get; set; }
        public bool ApenasResgate { get; set; }
        public bool ApenasProvComAcaoCorretiva { get; set; }
        public bool ApenasProvDeTentativasValidas { get; set; }
    }
}
