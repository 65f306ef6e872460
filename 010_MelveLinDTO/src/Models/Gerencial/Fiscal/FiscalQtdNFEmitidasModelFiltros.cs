/*
 * Uses the same three-string filter shape as the NF emitidas filter, here nested under
 * QtdNFEmitidas in GravaFiltroQtdNFEmitidas for the quantity query.
 */
namespace MelveLin.DTO.Models.Gerencial.Fiscal
{
    public class FiltrosFiscalQtdNFEmitidas
    {
        /// <summary>
        /// Empty-string defaults keep a newly created filter free of nulls.
        /// </summary>
        public FiltrosFiscalQtdNFEmitidas()
        {
            Usuarios = "";
            Departamentos = "";
            Transacoes = "";
        }

        public string Usuarios { get; set; }
        public string Departamentos { get; set; }
        public string Transacoes { get; set; }

    }

    public class GravaFiltroQtdNFEmitidas : GerencialFiltroPadraoModel
    {
        public FiltrosFiscalQtdNFEmitidas QtdNFEmitidas { get; set; }
    }
}
