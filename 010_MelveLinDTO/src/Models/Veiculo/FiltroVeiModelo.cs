/*
 * Holds three text filters, each tagged with SQLPaginacaoFiltro naming a qualified column; Marca
 * uses alias VF, the other two use VM.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FiltroVeiModelo
    {
        #region Propriedades e Construtores

        [SQLPaginacaoFiltro("VM.MODELO")]
        public string Modelo { get; set; }


        [SQLPaginacaoFiltro("VM.DES_MODELO")]
        public string DesModelo { get; set; }

        [SQLPaginacaoFiltro("VF.MARCA")]
        public string Marca { get; set; }


        #endregion //Propriedades e Construtores
    }
}
