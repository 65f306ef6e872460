/*
 * Records an advance as a FIN_TITULO row. PostAdiantamento allocates the next GER_OPERACAO number
 * and registers that operation through FinanceiroModulo. It then inserts the row inside a
 * transaction on this instance's connection, committing on success and rolling back on failure.
 * The public IncluiAdiantamento overload takes an operation number already obtained and inserts
 * without starting or ending a transaction. Both paths go through IncluiNovoAdiantamento, which
 * checks the accounting journal and builds the insert column by column.
 */
using System;
using MelveLin.DTO;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils.CNPComponentes;
using MelveLin.IntegracaoContabil.Modulo;
using Dapper;

namespace MelveLin.Financeiro.Modulos
{
    public class AdiantamentoModulo
    {
        /// <summary>
        /// A connection created for each module instance; the transaction begun in
        /// IncluiAdiantamento and the insert both run on it.
        /// </summary>
        private readonly Conexao con;
        private IntegracaoContabilModulo integracaoContabil;

        public AdiantamentoModulo()
        {
            con = new Conexao();
            integracaoContabil = new IntegracaoContabilModulo();
        }

        public void PostAdiantamento(AdiantamentoModel adiantamento)
        {
            IncluiAdiantamento(adiantamento);
        }

        private void IncluiAdiantamento(AdiantamentoModel adiantamento)
        {
            FuncoesGerais fg = new FuncoesGerais();
            FinanceiroModulo financeiroMod = new FinanceiroModulo();
            // Numbering and registering the operation happen before IniciaTransacao, so only the
            // insert that follows falls inside the transaction begun here.
            int operacao = fg.BuscaProximoNumero(adiantamento.Empresa, adiantamento.Revenda, "GER_OPERACAO", "OPERACAO");
            financeiroMod.GravaNovaOperacao(adiantamento.Empresa, adiantamento.Revenda, operacao, adiantamento.Usuario);
            con.IniciaTransacao();
            try
            {
                IncluiNovoAdiantamento(adiantamento, operacao);
                con.FazCommit();
            }
            catch (Exception x)
            {
                con.FazRollback();
                // Rethrows as a plain Exception carrying only the message, so callers see neither
                // the original exception type nor its stack trace.
                throw new Exception(x.Message);
            }
        }

        /// <summary>
        /// Runs the same insert with a caller-supplied operation number and starts no transaction
        /// of its own.
        /// </summary>
        public void IncluiAdiantamento(AdiantamentoModel adiantamento, int operacao)
        {
            try
            {
                IncluiNovoAdiantamento(adiantamento, operacao);
            }
            catch (Exception x)
            {
                throw new Exception(x.Message);
            }
        }

        /// <summary>
        /// Refuses to post when the final accounting journal is already issued for the accounting date.
        /// </summary>
        private void IncluiNovoAdiantamento(AdiantamentoModel adiantamento, int operacao)
        {
            // The date checked is the accounting date, or the issue date when that is null. This
            // is the same value that is written to DTA_CONTABIL below.
            if (integracaoContabil.DiarioEmitido(adiantamento.Empresa, adiantamento.Revenda, adiantamento.DataContabil ?? adiantamento.DataEmissao))
            {
                throw new Exception("Livro Diário definitivo da contabilidade já emitido");
            }

            // Columns are added one by one and turned into SQL by CNPUtils.MontaSQLInsert.
            // Nullable fields are added only when they have a value, so an unset value leaves its
            // column out of the statement entirely.
            Insert insert = new Insert("FIN_TITULO", con.BancoDeDados);
            try
            {
                insert.AddCampo("EMPRESA", adiantamento.Empresa);
                insert.AddCampo("REVENDA", adiantamento.Revenda);
                insert.AddCampo("TITULO", adiantamento.Titulo);
                insert.AddCampo("DUPLICATA", adiantamento.Duplicata);
                insert.AddCampo("CLIENTE", adiantamento.Cliente);
                insert.AddCampo("TIPO", "AD");
                insert.AddCampo("TIPO_COBRANCA", adiantamento.TipoCobranca);
                if (adiantamento.Caixa != null) insert.AddCampo("CAIXA", adiantamento.Caixa.Value);
                insert.AddCampo("DEPARTAMENTO", adiantamento.Departamento);
                if (adiantamento.Banco != null) insert.AddCampo("BANCO", adiantamento.Banco.Value);
                insert.AddCampo("USUARIO", adiantamento.Usuario);
                insert.AddCampo("OPERACAO", operacao);
                if (adiantamento.Grupo != null) insert.AddCampo("GRUPO", adiantamento.Grupo.Value);
                if (adiantamento.Transacao != null) insert.AddCampo("TRANSACAO", adiantamento.Transacao.Value);
                if (adiantamento.Origem != null) insert.AddCampo("ORIGEM", adiantamento.Origem.Value);
                insert.AddCampo("DTA_EMISSAO", adiantamento.DataEmissao);
                insert.AddCampo("DTA_VENCIMENTO", adiantamento.DataVencimento);
                if (adiantamento.DataContabil != null)
                {
                    insert.AddCampo("DTA_CONTABIL", adiantamento.DataContabil.Value);
                }
                else
                {
                    insert.AddCampo("DTA_CONTABIL", adiantamento.DataEmissao);
                }

                insert.AddCampo("HISTORICO", adiantamento.Historico);
                insert.AddCampo("VAL_TITULO", adiantamento.ValorTitulo);
                insert.AddCampo("PAGAR_RECEBER", adiantamento.PagarReceber);
                // These flags and STATUS are constants rather than values read from the model, so
                // every advance starts with the same values.
                insert.AddCampo("AUTORIZACAO", "S");
                insert.AddCampo("IMPRESSAO", "N");
                insert.AddCampo("ACEITE", "S");
                insert.AddCampo("STATUS", "EM");
                insert.AddCampo("NOSSONUMERO", adiantamento.NossoNumero);
                insert.AddCampo("DV_NOSSO_NUMERO", "");
                // Stamped with the local clock of the machine running this code at the moment the
                // insert is built.
                insert.AddCampo("DTA_ULTIMA_ALTERACAO", DateTime.Now);
                if (adiantamento.TaxaCobranca != null) insert.AddCampo("TAXA_COBRANCA", adiantamento.TaxaCobranca.Value);
                insert.AddCampo("PLANO_CONTRATO", adiantamento.PlanoProposta);
                if (adiantamento.Localizacao != null) insert.AddCampo("LOCALIZACAO", adiantamento.Localizacao.Value);
                if (adiantamento.ValorISSRetido != null) insert.AddCampo("VAL_ISS_RETIDO", adiantamento.ValorISSRetido.Value);
                if (adiantamento.RevendaRefCruzada != null) insert.AddCampo("REVENDA_REFCRUZADA", adiantamento.RevendaRefCruzada.Value);
                if (adiantamento.RefCruzada != null) insert.AddCampo("REFCRUZADA ", adiantamento.RefCruzada.Value);

                con.ManipulasiData(CNPUtils.MontaSQLInsert(insert));
            }
            catch (Exception x)
            {
                throw new Exception(x.Message);
            }
        }
    }
}
