/*
 * Field-control response grouping two flag sets. One set holds four checkbox states for items
 * without an orcamento. The other holds per-Funcao enable flags plus MostraRentabilidade.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaControleCampos
    {
        /// <summary>
        /// Neither nested object is initialized here, so both are null until assigned.
        /// </summary>
        public CamposItensSemOrcamento ItensSemOrcamento { get; set; }
        public CamposPorFuncao CamposHabilitadorPorFuncao { get; set; }
    }

    public class CamposItensSemOrcamento
    {
        public bool ExternaChecked { get; set; }
        public bool InternaChecked { get; set; }
        public bool GarantiaChecked { get; set; }
        public bool RevisaoChecked { get; set; }
    }

    public class CamposPorFuncao
    {
        /// <summary>
        /// Each flag is a plain bool that defaults to false until set.
        /// </summary>
        public bool Funcao324 { get; set; }
        public bool Funcao260 { get; set; }
        public bool Funcao76 { get; set; }
        public bool Funcao325 { get; set; }
        public bool Funcao551 { get; set; }
        public bool Funcao157 { get; set; }
        public bool Funcao51 { get; set; }
        public bool MostraRentabilidade { get; set; }
    }
}
