/*
 * Request object with no logic that extends IdentificadorBaseAtendimentoModel with nullable flags
 * and text values, which callers set and read directly.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Requests.Geral.Compartilhado.SelKit
{
    public class SelKitPreparaRequest : IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// Nullable, so an unset flag stays null and is distinct from an explicit false.
        /// </summary>
        public bool? ContratoDeRevisao { get; set; }
        public bool? Recall { get; set; }
        public string Modelo { get; set; }
        public bool? FiltroCSP { get; set; }
        public string CodigoTipoKitSelecionado { get; set; }
    }
}
