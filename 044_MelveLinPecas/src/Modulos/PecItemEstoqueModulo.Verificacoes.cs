using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";
        private const string REVENDA_NAO_INFORMADA = "Revenda não informada.";
        private const string ITEM_NAO_INFORMADO = "Item não informado.";
        private const string REG_ATUALIZADO = "Registro atualizado com sucesso";
        private const string NENHUM_REG_ATUALIZADO = "Nenhum registro foi atualizado";
        private const string ESTOQUE_IDEAL_MAD_FIXO_TOY = "ESTOQUE_IDEAL_MAD_FIXO_TOY";

        /// <summary>
        /// "SQLSERVER" or "ORACLE", for the date literals of the SQL built here.
        /// </summary>
        private string BancoDeDados => DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

        /// <summary>
        /// True when the dealership's parts parameter (PEC_PARAMETRO.OBRIGAR_NCM) demands the NCM on
        /// the item.
        /// </summary>
        public bool ObrigaInformarNcm(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT OBRIGAR_NCM
                                   FROM PEC_PARAMETRO
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            return DbContext.ObterScalar<string>(sql, new { Empresa = empresa, Revenda = revenda }, transaction) == "S";
        }

        /// <summary>
        /// True when the company already holds an item with this public code.
        /// </summary>
        public bool PecItemJaCadastrado(int empresa, string itemEstoquePub, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT COUNT(*)
                                   FROM PEC_ITEM_ESTOQUE
                                  WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE_PUB = :ItemEstoquePub";

            return DbContext.ObterScalar<int>(sql, new { Empresa = empresa, ItemEstoquePub = itemEstoquePub }, transaction) > 0;
        }

        /// <summary>
        /// The public code as registered in the company; null when no item has it.
        /// </summary>
        public string RetornaItemEstoquePub(int empresa, string itemEstoquePub, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT ITEM_ESTOQUE_PUB
                                   FROM PEC_ITEM_ESTOQUE
                                  WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE_PUB = :ItemEstoquePub";

            return DbContext.ObterScalar<string>(sql, new { Empresa = empresa, ItemEstoquePub = itemEstoquePub }, transaction);
        }

        /// <summary>
        /// As BloqueiaRelPecas(empresa, dataFim, revendaRel, tipoRel) for the branches of revendaRel
        /// with no report type: no month shift and the branch list is used.
        /// </summary>
        public void BloqueiaRelPecas(int empresa, System.DateTime dataFim, string revendaRel)
        {
            BloqueiaRelPecas(empresa, dataFim, revendaRel, "");
        }

        /// <summary>
        /// Of the items of the spreadsheet found in the register (internal codes), drops those the
        /// branch has no PEC_ITEM_REVENDA row for; with gerarLog they are written to the SisLog as
        /// the items missing in the branch.
        /// </summary>
        private void VerificaItensAusentePecItemRevenda(int empresa, int revenda, int usuario, bool gerarLog, List<string> lstItensPlanilhaVerif)
        {
            if (lstItensPlanilhaVerif is null || lstItensPlanilhaVerif.Count == 0)
                return;

            // The codes are internal item numbers read from PEC_ITEM_ESTOQUE; only integers go
            // into the IN list.
            var codigos = CNPUtils.SQLHigenizaInParametroInt(string.Join(",", lstItensPlanilhaVerif), "ITEM_ESTOQUE");

            string sql = $@"SELECT ITEM_ESTOQUE
                              FROM PEC_ITEM_REVENDA
                             WHERE EMPRESA = :Empresa
                               AND REVENDA = :Revenda
                               AND {CNPUtils.AjustaInSelect("ITEM_ESTOQUE", codigos)}";

            var naRevenda = DbContext.ObterListaScalar<int>(sql, new { Empresa = empresa, Revenda = revenda })
                                     .Select(i => i.ToString())
                                     .ToHashSet();

            var ausentes = lstItensPlanilhaVerif.Where(i => !naRevenda.Contains(i)).ToList();
            if (ausentes.Count == 0)
                return;

            lstItensPlanilhaVerif.RemoveAll(i => !naRevenda.Contains(i));

            if (gerarLog)
            {
                SisLogSingleton.GravarLogDetalhesAsync(new SisLogBaseModel()
                {
                    Descricao = $"Existem {ausentes.Count} itens presentes no arquivo CSV importado e ausentes no cadastro de itens da revenda {revenda}.",
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = usuario,
                    Processo = EnumListaProcessos.Pecas,
                    Operacao = 1
                }, EnumListaSeveridades.Informacao, "Relação dos itens (código interno): " + string.Join(",", ausentes));
            }
        }
    }
}
