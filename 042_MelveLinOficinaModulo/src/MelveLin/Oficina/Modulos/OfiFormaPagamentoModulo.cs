using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulos
{
    /// <summary>
    /// Payment terms of a workshop contact (OFI_FORMA_PAGAMENTO). The key is EMPRESA, REVENDA,
    /// CONTATO, CONTADOR, CONDICAO and NRO_DIAS. CONTADOR separates the invoices of the visit:
    /// 1 for the regular invoice and 2 for the deductible ("F") invoice. The per-order copy of
    /// these terms lives in OFI_FORMA_PAGAMENTO_OS (OfiFormaPagamentoOsModulo).
    /// </summary>
    public class OfiFormaPagamentoModulo : BaseModulo, IOfiFormaPagamentoModulo
    {
        public OfiFormaPagamentoModulo() : this(null)
        {
        }

        public OfiFormaPagamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        private const string SelectColunas = @"Select OFP.EMPRESA Empresa,
                           OFP.REVENDA Revenda,
                           OFP.CONTATO Contato,
                           OFP.CONTADOR Contador,
                           OFP.CONDICAO Condicao,
                           OFP.NRO_DIAS NroDias,
                           OFP.VALOR Valor,
                           OFP.PERCENTUAL Percentual,
                           OFP.TITULO Titulo,
                           OFP.DUPLICATA Duplicata,
                           OFP.ORDEM Ordem,
                           OFP.REVENDA_TITULO RevendaTitulo,
                           OFP.ORIGEM Origem,
                           OFP.NRO_PAC NroPac,
                           OFP.ORCAMENTO_APROVADO OrcamentoAprovado,
                           OFP.VAL_TAXA_ADICIONAL ValTaxaAdicional,
                           OFP.VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
                           OFP.VAL_PIS_ST ValPisSt,
                           OFP.VAL_COFINS_ST ValCofinsSt,
                           OFP.VAL_BASE_CSLL ValBaseCsll,
                           OFP.VAL_CSLL ValCsll,
                           OFP.VAL_PECAS ValPecas,
                           OFP.VAL_SERVICOS ValServicos,
                           OFP.CLIENTE_TITULO ClienteTitulo ";

        /// <summary>
        /// Invoice counter used for a service type: 2 for deductible orders ("F"), 1 for the rest.
        /// </summary>
        public static int ContadorPorTipoServico(string tipoServicoOs)
        {
            return tipoServicoOs == "F" ? 2 : 1;
        }

        /// <summary>
        /// All payment terms of the contact, ordered by invoice counter and instalment day.
        /// </summary>
        public List<OfiFormaPagamentoModel> GetOfiFormaPagamentoContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return ObterListaOfiFormaPagamento(empresa, revenda, contato, null, transaction);
        }

        /// <summary>
        /// Payment terms of the contact; with contador, only those of that invoice (1 regular,
        /// 2 deductible).
        /// </summary>
        public List<OfiFormaPagamentoModel> ObterListaOfiFormaPagamento(int empresa, int revenda, long contato, int? contador = null, IDbTransaction dbTransaction = null)
        {
            var sql = SelectColunas + @"
                      from OFI_FORMA_PAGAMENTO OFP
                     where OFP.EMPRESA = :empresa
                       and OFP.REVENDA = :revenda
                       and OFP.CONTATO = :contato ";

            if (contador.HasValue)
            {
                sql += " and OFP.CONTADOR = :contador ";
            }

            sql += " order by OFP.CONTADOR, OFP.NRO_DIAS";

            return DbContext.ObterLista<OfiFormaPagamentoModel>(sql, new { empresa, revenda, contato, contador }, dbTransaction);
        }

        /// <summary>
        /// Payment terms chosen at the service desk for one invoice of the contact, with the
        /// condition's description. Terms whose condition is missing from FAT_CONDICAO_PAGAMENTO
        /// are left out. Ordered by instalment day.
        /// </summary>
        public List<OfiFormaPagamentoComDescricaoModel> ObterFormaPagamentoAtendimento(int empresa, int revenda, long contato, int contador, IDbTransaction dbTransaction = null)
        {
            var sql = SelectColunas + @",
                           FCP.DES_CONDICAO DescricaoCondicao
                      from OFI_FORMA_PAGAMENTO OFP,
                           FAT_CONDICAO_PAGAMENTO FCP
                     where OFP.EMPRESA = :empresa
                       and OFP.REVENDA = :revenda
                       and OFP.CONTATO = :contato
                       and OFP.CONTADOR = :contador
                       and FCP.EMPRESA = OFP.EMPRESA
                       and FCP.CONDICAO = OFP.CONDICAO
                     order by OFP.NRO_DIAS";

            return DbContext.ObterLista<OfiFormaPagamentoComDescricaoModel>(sql, new { empresa, revenda, contato, contador }, dbTransaction);
        }

        /// <summary>
        /// Creates a record and returns a string result instead of throwing: the success text, or
        /// the database's message when the insert fails.
        /// </summary>
        public string CriaRegistroOfiFormaPagamento(OfiFormaPagamentoModel registro, IDbTransaction dbTransaction = null)
        {
            var sql = @"INSERT INTO OFI_FORMA_PAGAMENTO (EMPRESA,
                           REVENDA,
                           CONTATO,
                           CONTADOR,
                           CONDICAO,
                           NRO_DIAS,
                           VALOR,
                           PERCENTUAL,
                           TITULO,
                           DUPLICATA,
                           ORDEM,
                           REVENDA_TITULO,
                           ORIGEM,
                           NRO_PAC,
                           ORCAMENTO_APROVADO,
                           VAL_TAXA_ADICIONAL,
                           VAL_BASE_PISCOFINS_ST,
                           VAL_PIS_ST,
                           VAL_COFINS_ST,
                           VAL_BASE_CSLL,
                           VAL_CSLL,
                           VAL_PECAS,
                           VAL_SERVICOS,
                           CLIENTE_TITULO) VALUES (
                           :Empresa,
                           :Revenda,
                           :Contato,
                           :Contador,
                           :Condicao,
                           :NroDias,
                           :Valor,
                           :Percentual,
                           :Titulo,
                           :Duplicata,
                           :Ordem,
                           :RevendaTitulo,
                           :Origem,
                           :NroPac,
                           :OrcamentoAprovado,
                           :ValTaxaAdicional,
                           :ValBasePiscofinsSt,
                           :ValPisSt,
                           :ValCofinsSt,
                           :ValBaseCsll,
                           :ValCsll,
                           :ValPecas,
                           :ValServicos,
                           :ClienteTitulo)";

            try
            {
                DbContext.Execute(sql, registro, dbTransaction);
                return "Registro incluído com sucesso.";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Highest instalment day already recorded for the contact, invoice counter and condition
        /// (and origin, when given); 0 when there is none.
        /// </summary>
        public int BuscaNroDias(int empresa, int revenda, long contato, int contador, int condicao, char? origem = null, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COALESCE(MAX(NRO_DIAS), 0)
                          FROM OFI_FORMA_PAGAMENTO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato
                           AND CONTADOR = :contador
                           AND CONDICAO = :condicao ";

            if (origem.HasValue)
            {
                sql += " AND ORIGEM = :origem ";
            }

            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato, contador, condicao, origem }, transaction);
        }

        /// <summary>
        /// First invoice counter, from contadorInicial up (at least 1), that the contact does not
        /// yet use for this condition and instalment day, so a new row never collides with the key.
        /// </summary>
        public int BuscaContador(int contadorInicial, int empresa, int revenda, long contato, int condicao, int nroDias, IDbTransaction dbTransaction = null)
        {
            var sql = @"SELECT CONTADOR
                          FROM OFI_FORMA_PAGAMENTO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato
                           AND CONDICAO = :condicao
                           AND NRO_DIAS = :nroDias";

            var usados = new HashSet<int>(DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, contato, condicao, nroDias }, dbTransaction));

            return ProximoContadorLivre(contadorInicial, usados);
        }

        /// <summary>
        /// The smallest counter not in usados, starting at contadorInicial (values below 1 start at 1).
        /// </summary>
        public static int ProximoContadorLivre(int contadorInicial, ICollection<int> usados)
        {
            var contador = Math.Max(contadorInicial, 1);
            while (usados.Contains(contador))
            {
                contador++;
            }

            return contador;
        }

        /// <summary>
        /// Removes every payment term of the contact.
        /// </summary>
        public void ExcluirFormaPagamentoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            var sql = @"DELETE FROM OFI_FORMA_PAGAMENTO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// Removes the contact's payment terms of the invoice that the order's service type uses
        /// (counter 2 for deductible "F", 1 otherwise). The order's own terms are removed from
        /// OFI_FORMA_PAGAMENTO_OS by OfiFormaPagamentoOsModulo.ExcluirPorTipoServico.
        /// </summary>
        public void ExcluirFormaPagamentoPorTipoServico(int empresa, int revenda, long contato, int nroOs, string tipoServicoOs, IDbTransaction dbTransaction = null)
        {
            var contador = ContadorPorTipoServico(tipoServicoOs);

            var sql = @"DELETE FROM OFI_FORMA_PAGAMENTO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato
                           AND CONTADOR = :contador";

            DbContext.Execute(sql, new { empresa, revenda, contato, contador }, dbTransaction);
        }

        /// <summary>
        /// Removes the payment terms written for a quote being cancelled: only terms whose
        /// condition exists in FAT_CONDICAO_PAGAMENTO for the company.
        /// </summary>
        public void ExcluirFormaPagamentoOrcamento(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            var sql = @"DELETE FROM OFI_FORMA_PAGAMENTO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato
                           AND CONDICAO IN (SELECT CONDICAO FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = :empresa)";

            DbContext.Execute(sql, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// Removes the terms of one condition of the contact of an entry invoice (aggregate /
        /// disaggregate of parts). A null contact or condition deletes nothing.
        /// </summary>
        public void DeletaFormaPagamentoCondicaoNF(int empresa, int revenda, long? contato, int? condicao, IDbTransaction dbTransaction = null)
        {
            if (!contato.HasValue || !condicao.HasValue)
            {
                return;
            }

            var sql = @"DELETE FROM OFI_FORMA_PAGAMENTO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato
                           AND CONDICAO = :condicao";

            DbContext.Execute(sql, new { empresa, revenda, contato, condicao }, dbTransaction);
        }
    }
}
