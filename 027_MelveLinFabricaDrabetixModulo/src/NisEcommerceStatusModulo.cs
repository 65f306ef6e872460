using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    /// <summary>
    /// Order status rows sent to the online store (NIS_ECOMMERCE_STATUS).
    /// </summary>
    public class NisEcommerceStatusModulo : BaseModulo
    {
        /// <summary>
        /// Takes a shared context so the rows are read and written on the caller's connection; null
        /// lets the base class obtain its own.
        /// </summary>
        public NisEcommerceStatusModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Latest status sequence written for the contact in the dealership; 0 when it has none.
        /// </summary>
        public long UltimaSequenciaStsEcom(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COALESCE(MAX(SEQUENCIA_STS_ECOM), 0)
                             FROM NIS_ECOMMERCE_STATUS
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CONTATO = :Contato";

            return DbContext.ExecuteScalar<long>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }

        /// <summary>
        /// Order status of the row with the given sequence; null when there is no such row or its
        /// status is empty.
        /// </summary>
        public int? ObterOrderStatus(int empresa, int revenda, long sequenciaStsEcom, IDbTransaction transaction = null)
        {
            string sql = @"SELECT ORDER_STATUS
                             FROM NIS_ECOMMERCE_STATUS
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND SEQUENCIA_STS_ECOM = :SequenciaStsEcom";

            return DbContext.Query<int?>(sql, new { Empresa = empresa, Revenda = revenda, SequenciaStsEcom = sequenciaStsEcom }, transaction).FirstOrDefault();
        }

        /// <summary>
        /// Inserts the status row. The sequence (per company and dealership) and the inclusion date
        /// are set here; the other fields come as the caller filled them.
        /// </summary>
        public void CriaRegistroNisEcommerceStatus(NisEcommerceStatusModel registro, IDbTransaction transaction = null)
        {
            registro.SequenciaStsEcom = new FuncoesGerais().BuscaProximoNumero(registro.Empresa, registro.Revenda, "NIS_ECOMMERCE_STATUS", "SEQUENCIA_STS_ECOM", 1, "", 0);
            registro.DtaInclusao = DateTime.Now;

            string sql = @"INSERT INTO NIS_ECOMMERCE_STATUS
                                (EMPRESA,
                                 REVENDA,
                                 ORDER_ID,
                                 SEQUENCIA_STS_ECOM,
                                 DTA_INCLUSAO,
                                 ORDER_STATUS,
                                 CONTATO,
                                 CONTATO_NOVO,
                                 STATUS_ENVIO,
                                 MENSAGEM,
                                 DESC_REGISTRO,
                                 NAME_RESP_DOCUSIGN,
                                 EMAIL_RESP_DOCUSIGN,
                                 CPF_RESP_DOCUSIGN,
                                 VIN,
                                 PAYMENT_TYPE,
                                 ORDER_ID_BANK,
                                 ENTRY_DEPOSIT_DUE_DATE,
                                 ENTRY_DEPOSIT_PAYMENT_DATE,
                                 ENTRY_DEPOSIT_VALUE,
                                 FINANCING_PAYMENT_DATE,
                                 FINANCING_PAYMENT_VALUE,
                                 STATUS_FINANCING_BANK_CONTRACT,
                                 EXTRACTION_DATE)
                           VALUES
                                (:Empresa,
                                 :Revenda,
                                 :OrderId,
                                 :SequenciaStsEcom,
                                 :DtaInclusao,
                                 :OrderStatus,
                                 :Contato,
                                 :ContatoNovo,
                                 :StatusEnvio,
                                 :Mensagem,
                                 :DescRegistro,
                                 :NameRespDocusign,
                                 :EmailRespDocusign,
                                 :CpfRespDocusign,
                                 :Vin,
                                 :PaymentType,
                                 :OrderIdBank,
                                 :EntryDepositDueDate,
                                 :EntryDepositPaymentDate,
                                 :EntryDepositValue,
                                 :FinancingPaymentDate,
                                 :FinancingPaymentValue,
                                 :StatusFinancingBankContract,
                                 :ExtractionDate)";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
