/*
 * Filter settings for the NF emitidas query: three string filters nested under NFEmitidas in
 * GravaFiltroNFEmitidas, next to the fields GerencialFiltroPadraoModel supplies.
 */
namespace MelveLin.DTO.Models.Gerencial.Fiscal
{
    public class FiltrosFiscalNFEmitidas
    {
        /// <summary>
        /// Sets each filter to an empty string rather than null.
        /// </summary>
        public FiltrosFiscalNFEmitidas()
        {
            Usuarios = "";
            Departamentos = "";
            Transacoes = "";
        }

        public string Usuarios { get; set; }
        public string Departamentos { get; set; }
        public string Transacoes { get; set; }

    }

    public class GravaFiltroNFEmitidas : GerencialFiltroPadraoModel
    {
        public FiltrosFiscalNFEmitidas NFEmitidas { get; set; }
    }
}
