/*
 * Maintains which situations a vehicle situation may move to, stored in VEI_SITUACAO_DESTINO.
 * GetRelacaoSituacaoDestino reads the pairs and GetSelecionados joins them into a comma list. That
 * list preselects the entries of the SelRegistro built from VEI_SITUACAO and is also used as the
 * current set when a new selection is saved. Saving hands the current list and the requested list,
 * with insert and delete templates, to FuncoesGerais.GravaSelecionados on the instance field
 * funcao.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System.Collections.Generic;

namespace MelveLin.Veiculo
{
    public class VeiTipoSituacaoDestinoModulo : BuscaSelRegistro
    {
        public int empresa { get; set; }
        public string situacao { get; set; }
        VeiTipoSituacaoModulo tipoSituacao = new VeiTipoSituacaoModulo();
        MelveLin.Geral.FuncoesGerais funcao = new Geral.FuncoesGerais();
        public VeiTipoSituacaoDestinoModulo(int empresa, string situacao)
        {
            this.empresa = empresa;
            this.situacao = situacao;
        }
        /// <summary>
        /// Any Selecionados set by the caller is overwritten with the destinations already stored,
        /// so they appear preselected when execute runs.
        /// </summary>
        public static SelRegistro SelRegistroSituacaoDestino(VeiTipoSituacaoDestinoModulo pFiltro)
        {
            pFiltro.Selecionados = GetSelecionados(pFiltro.empresa, pFiltro.situacao);
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Situacao",
                Colunas = new[] { "Empresa", "Situacao" },
                fCommandText = $"SELECT EMPRESA, SITUACAO FROM VEI_SITUACAO WHERE EMPRESA = {pFiltro.empresa} ORDER BY SITUACAO",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
            };
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Reads the stored destinations first so GravaSelecionados receives both the current list
        /// and the requested situacaoDestino list, both comma-separated.
        /// </summary>
        public void PostGravaSelecionados(VeiTipoSituacaoRelacaoModel veiTipoSituacao)
        {
            var selecionados = GetSelecionados(veiTipoSituacao.empresa, veiTipoSituacao.situacao);

            string commandText;
            string DeleteText;
            // :empresa and :situacao are bound from veiTipoSituacao, while {0} stays in the text
            // as a format slot for GravaSelecionados.
            commandText = @"insert into VEI_SITUACAO_DESTINO  (EMPRESA, SITUACAO, SITUACAO_DESTINO) values
                                                                    (:empresa, :situacao, {0})";

            DeleteText =  @"delete from VEI_SITUACAO_DESTINO where
                                                 EMPRESA = :empresa and
                                                 SITUACAO = :situacao and
                                                 SITUACAO_DESTINO = {0}";

            funcao.GravaSelecionados(commandText, DeleteText, selecionados, veiTipoSituacao.situacaoDestino, veiTipoSituacao, ",");
        }

        /// <summary>
        /// Builds the list by prefixing each value with a comma and then dropping the first
        /// character, so destinations "A" and "B" give ",A,B" and then "A,B". With no rows it
        /// returns null, not an empty string.
        /// </summary>
        public static string GetSelecionados(int empresa, string situacao)
        {
            var relacao = GetRelacaoSituacaoDestino(empresa, situacao);
            string retorno = null;
            foreach (VeiTipoSituacaoRelacaoModel i in relacao)
            {
                retorno += "," + i.situacaoDestino;
            }
            if (retorno != null)
                retorno = retorno.Remove(0, 1);
            return retorno;
        }

        public static List<VeiTipoSituacaoRelacaoModel> GetRelacaoSituacaoDestino(int empresa, string situacao)
        {
            // Empresa is written in as an integer, and quotes in situacao are doubled before it is
            // placed in the text. A null situacao gives SITUACAO = '', which matches only empty
            // codes.
            var query = $"SELECT EMPRESA AS empresa, SITUACAO AS situacao, SITUACAO_DESTINO AS situacaoDestino FROM VEI_SITUACAO_DESTINO WHERE EMPRESA = {empresa} AND SITUACAO = '{situacao?.Replace("'", "''")}'";
            return Conexao.GetInstance().ObterLista<VeiTipoSituacaoRelacaoModel>(query);
        }
    }
}
