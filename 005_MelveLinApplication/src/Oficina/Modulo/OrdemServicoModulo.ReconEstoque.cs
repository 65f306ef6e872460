/*
 * Checks whether a service order, counter record or Cummins order holds recon stock items and
 * works out how many days apply to them, raising a 412 error when recon items exist but no day
 * count is set. VerificaRecon uses the type code to pick one of three item-count queries, then
 * RetornaFatDiasRecon replaces its 999 sentinel with the client's day count or, failing that, the
 * parts parameter for the chosen field. VerificaReconEncerramentoOs runs this check with type "O".
 * RetornaDtaFinalCq is a separate lookup of an OS's final CQ date.
 */
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Enums.Financeiro;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        private void VerificaReconEncerramentoOs(VerificaEncerramentoOsRequest request)
        {
            #region Empresa Com estoque de produto Recon
            // Type "O" counts recon rows in ofi_peca_os for the contact. A result of 999 means
            // none were found, so the check passes. A result of 0 means recon items exist but
            // neither the client nor the parts parameter gives a nonzero day count.
            var _temReconPecas = VerificaRecon(request.Empresa, request.Revenda, request.ClienteEmissaoNf, request.DadosOfiOrdemServico.Contato, "O");
            if (_temReconPecas != 999 && _temReconPecas == 0)
                throw new BeltaroException(@"                  Para Itens Recon
Nos parâmetros de peças, aba < Outros > o parâmetro 
< Nro de dias para itens Recon > deve estar informado ou
No cadastro do cliente, aba < Outras Informações > o parâmetro 
< Nro de dias para itens Recon > deve estar informado.", statusCode: 412);
            #endregion
        }

        /// <summary>
        /// Busca a data do fechamento CQ/Nota da OS
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <returns></returns>
        public DateTime? RetornaDtaFinalCq(int empresa, int revenda, int nroOs)
        {
            // Reads the final CQ date of a single OS, identified by empresa, revenda and OS
            // number.
            var sql = $@" select
                         DTA_FINAL_CQ
                       from
                         OFI_ORDEM_SERVICO
                       where
                         EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs";

            return DbContext.ExecuteScalar<DateTime?>(sql,
                new { empresa, revenda, nroOs },
                null,
                null,
                null,
                false);
        }

        /// <summary>
        /// Verifica se a empresa tem itens de recon
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="cliente"></param>
        /// <param name="contato"></param>
        /// <param name="tipo"></param>
        /// <returns></returns>
        public int VerificaRecon(int empresa, int revenda, int cliente, long contato, string tipo)
        {
            // 999 is the sentinel for no day count applied. It survives whenever
            // RetornaFatDiasRecon skips its assignment because the chosen source has no recon
            // items.
            var result = 999;
            var tem = "N";
            var tabela = string.Empty; // Utilizada apenas para verificar os recons de Cummins
            var campoDia = string.Empty;

            if (tipo == "P" || tipo == "C")
            {
                // Types P and C query Cummins tables: P reads CUM_PARTNET, C overrides it with
                // CUM_CUMPAS_PEDIDO_ITENS, and contato is matched against the PEDIDO column.
                tabela = "CUM_PARTNET";
                if (tipo == "C")
                {
                    tabela = "CUM_CUMPAS_PEDIDO_ITENS";
                }
                if (RetornaQuantidadeItemEstoqueCummins(empresa, revenda, contato, tabela: tabela))
                    tem = "S";
            }
            else if (tipo == "B")
            {
                if (this.RetornaQuantidadeItemEstoqueBalcao(empresa, revenda, contato))
                    tem = "S";
            }
            else if (tipo == "O")
            {
                if (RetornaQuantidadeItemEstoqueOficina(empresa, revenda, contato))
                    tem = "S";
            }
            else
            {
                // Any other type, including A and F, skips the item query and is treated as having
                // recon items.
                tem = "S";
            }

            if (tipo == "A")
            {
                campoDia = "DIASAVISO_RECON";
            }
            else
            {
                campoDia = "DIASFAT_RECON";
            }

            // Example: type "B" with recon items and a client day count of 15 returns 15. With no
            // client count and a DIASFAT_RECON parameter of 30 it returns 30. Without recon items
            // it returns 999.
            RetornaFatDiasRecon(tem, tipo, campoDia, empresa, revenda, cliente, ref result);

            return result;
        }

        /// <summary>
        /// Retorna os dias de fat recon
        /// </summary>
        /// <param name="tem"></param>
        /// <param name="tipo"></param>
        /// <param name="dias"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="cliente"></param>
        /// <param name="result"></param>
        private void RetornaFatDiasRecon(string tem, string tipo, string dias, int empresa, int revenda, int cliente, ref int result)
        {
            if (tem == "S" || tipo == "A" || tipo == "F")
            {
                // The client's own day count takes precedence over the parts parameters.
                int? nroDias = new FatClienteModulo().RetornaDiasFatReconDoCliente(cliente);

                // A client value of null or 0 counts as unset and falls back to the parameter
                // field named in dias for this empresa and revenda. A missing parameter yields 0,
                // which the closing check rejects.
                if (!nroDias.HasValue || nroDias == 0)
                {
                    result = new PecParametroModulo().RetornaDiasRecon(empresa, revenda, dias) ?? 0;
                }
                else
                {
                    result = nroDias ?? 0;
                }
            }
        }

        /// <summary>
        /// Retorna a quantidade de itens Cummins no estoque
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="tabela"></param>
        /// <returns></returns>
        public bool RetornaQuantidadeItemEstoqueCummins(int empresa, int revenda, long contato, string tabela)
        {
            // The table name is interpolated into the SQL text rather than bound, so it must be a
            // plain identifier: letters, digits and underscores, not starting with a digit. An
            // empty or invalid name reports no items.
            if (string.IsNullOrEmpty(tabela) || !Regex.IsMatch(tabela, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                return false;

            var queryTexto = $@" select  COUNT(ITEM_ESTOQUE_CUMMINS)  as Qtde
                  from  {tabela}
                  where EMPRESA = :empresa
                  and   REVENDA = :revenda
                  and   PEDIDO = :contato
                  and   ITEM_RECON  = 'S' ";

            var qtdeItem = this.DbContext.ObterScalar<int?>(queryTexto,
                new { empresa, revenda, contato });

            // A null or zero count means no recon items.
            return qtdeItem.HasValue && qtdeItem.Value > 0;
        }

        /// <summary>
        /// Retorna quantidade de itens recon de balcao
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public bool RetornaQuantidadeItemEstoqueBalcao(int empresa, int revenda, long contato)
        {
            // Counter items are matched by comparing the atende_balcao column with contato.
            var queryTexto = $@" select  COUNT(ITEM_ESTOQUE)  as Qtde
                  from  pec_peca_balcao
                  where EMPRESA = :empresa
                  and   REVENDA = :revenda
                  and   atende_balcao = :contato
                  and   ITEM_RECON  = 'S' ";

            var qtdeItem = this.DbContext.ObterScalar<int?>(queryTexto,
                new { empresa, revenda, contato });

            return qtdeItem.HasValue && qtdeItem.Value > 0;
        }

        /// <summary>
        /// Retorna quantidade de itens recon de oficina
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public bool RetornaQuantidadeItemEstoqueOficina(int empresa, int revenda, long contato)
        {
            // Service-order parts are matched by their contato column, and only rows flagged
            // ITEM_RECON = 'S' are counted.
            var queryTexto = $@" select  COUNT(ITEM_ESTOQUE)  as Qtde
                  from  ofi_peca_os
                  where EMPRESA = :empresa
                  and   REVENDA = :revenda
                  and   contato = :contato
                  and   ITEM_RECON  = 'S' ";

            var qtdeItem = this.DbContext.ObterScalar<int?>(queryTexto,
                new { empresa, revenda, contato });

            return qtdeItem.HasValue && qtdeItem.Value > 0;
        }
    }
}
