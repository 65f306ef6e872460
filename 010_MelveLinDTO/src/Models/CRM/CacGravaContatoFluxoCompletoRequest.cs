/*
 * Extends the base request with the choices made while recording a contact; none of the added
 * members carries a validation attribute.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacGravaContatoFluxoCompletoRequest : CacGravaContatoFluxoCompletoBaseRequest
    {
        public int VendedoresIndex { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        public int AtivoPassivo { get; set; }
        /// <summary>
        /// These two are nullable, so an absent value stays null instead of becoming 0 like the
        /// plain int members.
        /// </summary>
        public int? TipoTrafego { get; set; }
        public int? SubTipoTrafego { get; set; }
        public string? DescricaoNovoContato { get; set; }
        public char? ClienteIndicouVendedor { get; set; }
        public int RevendaSelecionada { get; set; }
        public string? IdLeadRennotia { get; set; }

        /// <summary>
        /// The initializer runs before binding, so a body that omits this flag leaves it true; only
        /// an explicit false clears it.
        /// </summary>
        public bool FluxoCompleto { get; set; } = true;
    }
}
