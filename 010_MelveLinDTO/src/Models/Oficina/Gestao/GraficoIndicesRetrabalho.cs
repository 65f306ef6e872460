/*
 * Holds a Totais structure and a list of string identifiers. The empty constructor assigns
 * neither, so both stay null until a caller sets them.
 */
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class GraficoIndicesRetrabalho
    {
        #region * Construtores *
        public GraficoIndicesRetrabalho()
        {

        }
        #endregion

        #region * Propriedades *
        public EstruturaGrafico Totais { get; set; }
        public List<string> ListaIdGrafico { get; set; }
       


        #endregion
    }
}
