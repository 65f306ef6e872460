/*
 * Builds the client-group selection screen and a paged listing of client groups from
 * FAT_GRUPO_CLIENTE.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using System.Linq;
using MelveLin.Utils.Model;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;

namespace MelveLin.Faturamento.Modulo
{
    public class FatGrupoClienteModulo
    {
        /// <summary>
        /// Lists groups with a code above zero, ordered by name; fields are separated by ';' and
        /// records by ',', and pFiltro.Selecionados is passed through as the preselection before
        /// execute runs.
        /// </summary>
        public SelRegistro SelRegistroFatGrupoCliente(SelRegistroFatGrupoClienteModel pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Nome do Grupo";
            selRegistro.fSeparadorCampo = ";";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = @"select GRUPO_CLIENTE, DES_GRUPO_CLIENTE from FAT_GRUPO_CLIENTE 
                                    where GRUPO_CLIENTE > 0 order by DES_GRUPO_CLIENTE ";
            selRegistro.Colunas = new string[] { "Cód.", "Nome do Grupo" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Unlike the selection above, the base query has no WHERE clause, so groups with code 0 or
        /// below are not filtered out here; the codigo and descricao aliases must match
        /// SelRegistroListaFixaModel's properties.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterGrupoClientePaginado(SQLPaginacaoRequest<FatGrupoClienteFiltro, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            string cmdBase = "SELECT G.GRUPO_CLIENTE codigo, G.DES_GRUPO_CLIENTE descricao FROM FAT_GRUPO_CLIENTE G ";
            return new SQLPaginacao().SQLPaginationExecute
                <FatGrupoClienteFiltro, SQLPaginacaoDadosAdicionaisVazio, SelRegistroListaFixaModel>(request, cmdBase, false, "G.DES_GRUPO_CLIENTE");
        }

    }
}
