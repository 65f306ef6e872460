/*
 * Two lists, Percentual as whole numbers and Descricao as strings. Both stay null after
 * construction, and no code here requires them to have equal lengths.
 */
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ResultadosParaGrafico
    {
        #region * Construtores *
        public ResultadosParaGrafico() 
        {

        }
        #endregion

        #region * Propriedades *
        public List<int> Percentual { get; set; }
        public List<string> Descricao { get; set; }




        #endregion
    }
}
