/*
 * Extends BuscaSelRegistro with Required company and model codes, so both must be sent with the
 * selection lookup.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroTipoModeloLancamentoRequest : BuscaSelRegistro
    {
        #region Propriedades
        [Required]
        public int Empresa { get; set; }
        [Required]
        public string Modelo { get; set; }
        #endregion  //Propriedades
    }
}
