/*
 * Holds the saved filter choices for the NF atraso query. FiltrosFiscalNFEmAtrasoGrupo keeps four
 * string filters and one checkbox flag, and GravaFiltroFiscalAtraso nests it under NFAtraso beside
 * the fields it inherits from GerencialFiltroPadraoModel.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Gerencial.Fiscal
{
    public class FiltrosFiscalNFEmAtrasoGrupo
    {
        /// <summary>
        /// The strings start empty and the flag starts false, so a new instance holds no null
        /// filter.
        /// </summary>
        public FiltrosFiscalNFEmAtrasoGrupo()
        {
            usuarios = "";
            departamentos = "";
            transacoes = "";
            diasAtraso = "";
            transacoesCheckBox = false;
        }

        public string usuarios { get; set; }
        public string departamentos { get; set; }
        public string transacoes { get; set; }
        public string diasAtraso { get; set; }

        public bool transacoesCheckBox { get; set; }
    }

    public class GravaFiltroFiscalAtraso : GerencialFiltroPadraoModel
    {
        public FiltrosFiscalNFEmAtrasoGrupo NFAtraso { get; set; }
    }
}
