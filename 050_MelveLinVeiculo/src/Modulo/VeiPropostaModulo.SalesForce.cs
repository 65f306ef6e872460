/*
 * Builds two export views of one vehicle sales proposal, each from a full proposal query whose
 * column aliases are rewritten to match the target model before the row is read. After the main
 * row is found, both paths fetch the final negotiation number and use it to load that
 * negotiation's payment rows; if no row is found they return null without further queries. One
 * path turns flags and dates into display text and copies trade-in or financing figures from the
 * payment rows onto the result. The other reformats dates, normalizes document numbers, codes and
 * lengths, attaches payment rows and accessory descriptions, applies cancellation rules, then maps
 * vehicle brands to numeric codes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiPropostaModulo : BaseModulo
    {
        public DatamartVendaVeiculo GetModeloPropostaDatamartPRIVOVIA(int Empresa, int Revenda, int Proposta)
        {
            string sql = GetSqlPropostaCompleta("Obvavex");
            CNPUtils.AlterarAliasSQL(typeof(DatamartVendaVeiculo), ref sql);
            // Obter yields null when the proposal is not found, and the whole enrichment block
            // below is skipped in that case.
            var retorno = DbContext.Obter<DatamartVendaVeiculo>(sql, new { Empresa, Revenda, Proposta });

            if (retorno != null)
            {
                var negociacao = ObterNegociacaoFinal(Empresa, Revenda, Proposta);
                // Round-tripping DateTime.Now through its default string form drops fractional
                // seconds before the fixed pattern is applied.
                retorno.Atualizacao = DateTime.Parse(DateTime.Now.ToString()).ToString("yyyy-MM-ddTHH:mm:ssZ");
                // Only the exact value "1" becomes "SIM" and only "F" becomes "Feminino"; any
                // other value, including null, falls to the second option.
                retorno.TestDrive = retorno.TestDrive == "1" ? "SIM" : "NAO";
                retorno.Sexo = retorno.Sexo == "F" ? "Feminino" : "Masculino";

                // Each date is rewritten only when present; DateTime.Parse reads it with the
                // current culture and throws FormatException if the stored text cannot be parsed.
                if (!string.IsNullOrEmpty(retorno.DtEmplacamento))
                    retorno.DtEmplacamento = DateTime.Parse(retorno.DtEmplacamento).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtNascimento))
                    retorno.DtNascimento = DateTime.Parse(retorno.DtNascimento).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtCancelamento))
                    retorno.DtCancelamento = DateTime.Parse(retorno.DtCancelamento).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtEntrega))
                    retorno.DtEntrega = DateTime.Parse(retorno.DtEntrega).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtFaturamento))
                    retorno.DtFaturamento = DateTime.Parse(retorno.DtFaturamento).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtProducao))
                    retorno.DtProducao = DateTime.Parse(retorno.DtProducao).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtRevisaoEntrega))
                    retorno.DtRevisaoEntrega = DateTime.Parse(retorno.DtRevisaoEntrega).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (!string.IsNullOrEmpty(retorno.DtVenda))
                    retorno.DtVenda = DateTime.Parse(retorno.DtVenda).ToString("yyyy-MM-ddTHH:mm:ssZ");

                if (retorno.Situacao == "Autorizada")
                    retorno.Situacao = "Emitida";

                sql = GetSQLFormaPgtoproposta();
                CNPUtils.AlterarAliasSQL(typeof(pagamentosProposta), ref sql);
                var pagamentos = DbContext.ObterLista<pagamentosProposta>(sql, new { Empresa, Revenda, Proposta, Negociacao = negociacao }, asNoLock: true);

                // Rows are visited in query order and each matching row overwrites the previous
                // one, so the last trade-in row and the last installment row win. A row whose
                // UsadoDesc has any characters counts as a trade-in even if it also has
                // installments.
                for (var i = 0; i < pagamentos.Count; i++)
                {
                    if ((pagamentos[i].UsadoDesc).Any())
                    {
                        retorno.UsadoDs = pagamentos[i].UsadoDesc;
                        retorno.UsadoAno = pagamentos[i].UsadoAnoModelo.ToString();
                        retorno.VlUsado = pagamentos[i].VlUsado;
                    }
                    else if (pagamentos[i].QtdParcelas > 0)
                    {
                        retorno.VlEntrada = pagamentos[i].VlEntrada;
                        retorno.Financiamento = pagamentos[i].VlFinanciamento;
                        retorno.Parcelas = pagamentos[i].QtdParcelas;
                    }
                }
            }

            return retorno;
        }

        public SaleForceZalvirioProposal_cModel.ProposalCModel GetModeloPropostaSalesForce(int Empresa, int Revenda, int Proposta)
        {
            string sql = GetSqlPropostaCompleta("Hyundai");
            CNPUtils.AlterarAliasSQL(typeof(SaleForceZalvirioProposal_cModel.ProposalCModel), ref sql);
            var retorno = DbContext.Obter<SaleForceZalvirioProposal_cModel.ProposalCModel>(sql, new { Empresa, Revenda, Proposta });

            if (retorno != null)
            {
                // The negotiation number fetched here filters both the payment query and the
                // accessory query below.
                var negociacao = ObterNegociacaoFinal(Empresa, Revenda, Proposta);
                // Runs first so that later steps, such as the cancellation date check, see the
                // yyyy-MM-dd form.
                FormatarDatasJson(ref retorno);

                retorno.LastModifiedDate__c = DateTime.Parse(DateTime.Now.ToString()).ToString("yyyy-MM-dd");
                // Appends the full series before it is cut to 10 characters further down, so the
                // product text can contain a longer series than Serie__c ends up holding.
                retorno.Product__c += " " + retorno.Serie__c;
                retorno.Un__c = "UN";
                retorno.Quantity__c = 1.0;
                // More than 11 characters is taken as a company number and formatted as CNPJ,
                // otherwise as CPF; SemFormatacao then returns the bare digits.
                retorno.CustomerCpfCnpj__c = retorno.CustomerCpfCnpj__c.Length > 11 ? CNPUtils.FormataCNPJ(retorno.CustomerCpfCnpj__c).SemFormatacao() : CNPUtils.FormataCPF(retorno.CustomerCpfCnpj__c).SemFormatacao();
                retorno.SellerCpf__c = retorno.SellerCpf__c.Length > 11 ? CNPUtils.FormataCNPJ(retorno.SellerCpf__c).SemFormatacao() : CNPUtils.FormataCPF(retorno.SellerCpf__c).SemFormatacao();
                // IndexOf looks anywhere in the string, so the prefix is added only when absent:
                // "123" becomes "B05AM123", while a value already containing it is kept as is.
                retorno.DealerSoldTo__c = (retorno.DealerSoldTo__c.IndexOf("B05AM") >= 0) ? retorno.DealerSoldTo__c : "B05AM" + retorno.DealerSoldTo__c;
                retorno.InvoiceVehicleValue__c = retorno.ProdValue__c;
                retorno.Amount__c = retorno.InvoiceValue__c;
                retorno.ProductAmount__c = retorno.ProdValue__c;

                // Caps the description at 300 characters and the series at 10; shorter values pass
                // unchanged.
                retorno.Description__c = retorno.Description__c.Length > 300 ? retorno.Description__c.Substring(0, 300) : retorno.Description__c;
                retorno.Serie__c = retorno.Serie__c.Length > 10 ? retorno.Serie__c.Substring(0, 10) : retorno.Serie__c;
                // Pads the postal code to eight digits, e.g. "1310100" becomes "01310100"; a null
                // value converts to 0 and gives "00000000", while text with a hyphen throws
                // FormatException.
                retorno.CustomerPostalCode__c = Convert.ToInt64(retorno.CustomerPostalCode__c).ToString("00000000");

                sql = GetSQLFormaPgtopropostaHYUN();
                CNPUtils.AlterarAliasSQL(typeof(SaleForceZalvirioProposal_cModel.ProposalPaymentTypesL), ref sql);
                retorno.ProposalPaymentTypes__l = DbContext.ObterLista<SaleForceZalvirioProposal_cModel.ProposalPaymentTypesL>(sql, new { Empresa, Revenda, Proposta, Negociacao = negociacao }, asNoLock: true);

                // If ProposalNumber__c is not an integer, IdNegociacao stays 0 and the accessory
                // query then looks for proposal 0.
                int.TryParse(retorno.ProposalNumber__c, out int IdNegociacao);

                // GetAdicionais receives the parsed proposal number as its proposal argument and
                // the final negotiation number as its negotiation argument.
                List<string> accessoryDescriptionList = GetAdicionais(Empresa, Revenda, IdNegociacao, negociacao) ?? new List<string>();

                // The joined list is appended directly to any existing accessory text, with no
                // separator between the old text and the first new item.
                if (accessoryDescriptionList.Any())
                    retorno.AcessoriesDescription__c += string.Join(", ", accessoryDescriptionList);

                ValidaCancelamentoPropostaSalesForce(ref retorno);
                // The vehicle found for the proposal is passed as the veiculo argument, leaving
                // modelo empty.
                retorno.SoldVehicleBrand__c = GetMarcaSalesForce(Empresa, ObterVeiculo(Empresa, Revenda, Proposta, null));

                for (int j = 0; j < retorno.ProposalPaymentTypes__l.Count; j++)
                {
                    // Only rows with payment type "11" get a trade-in brand; their UsedVehicle__c
                    // goes in as the model with no vehicle argument.
                    if (retorno.ProposalPaymentTypes__l[j].PaymentType__c == "11")
                    {
                        retorno.ProposalPaymentTypes__l[j].TradeInVehicleBrand__c = GetMarcaSalesForce(Empresa, modelo: retorno.ProposalPaymentTypes__l[j].UsedVehicle__c);
                    }
                }
            }

            return retorno;
        }

        private static void FormatarDatasJson(ref SaleForceZalvirioProposal_cModel.ProposalCModel proposta)
        {
            // Each field is rewritten only when it matches "MM/dd/yyyy HH:mm:ss" exactly; empty,
            // null or differently shaped values are left untouched. Approval date keeps its time
            // part, the others keep only the date.
            if (DateTime.TryParseExact(proposta.CreatedDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var createdDate))
                proposta.CreatedDate__c = createdDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.ExpirationDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var expirationDate))
                proposta.ExpirationDate__c = expirationDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.ApprovalDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var approvalDate))
                proposta.ApprovalDate__c = approvalDate.ToString("yyyy-MM-ddTHH:mm:ss");

            if (DateTime.TryParseExact(proposta.CustomerBirthDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var customerBirthDate))
                proposta.CustomerBirthDate__c = customerBirthDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.InvoiceDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var invoiceDate))
                proposta.InvoiceDate__c = invoiceDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.InvoiceCancellationDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var invoiceCancellationDate))
                proposta.InvoiceCancellationDate__c = invoiceCancellationDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.StockDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var stockDate))
                proposta.StockDate__c = stockDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.TestDriveDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var testDriveDate))
                proposta.TestDriveDate__c = testDriveDate.ToString("yyyy-MM-dd");

            if (DateTime.TryParseExact(proposta.LeadDate__c, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var leadDate))
                proposta.LeadDate__c = leadDate.ToString("yyyy-MM-dd");
        }

        private string GetMarcaSalesForce(int empresa, string veiculo = "", string modelo = "")
        {
            // The brand code is matched by exact, case-sensitive string comparison.
            var marca = ObterMarcaVeiculo(empresa, veiculo, modelo);

            switch (marca)
            {
                // Four spellings share code "1"; a null or unlisted brand falls to default and
                // yields "8".
                case "HYUN":
                case "HYND":
                case "HYU":
                case "HYD":
                    return "1";
                case "VW":
                    return "2";
                case "GM":
                    return "3";
                case "HOND":
                    return "4";
                case "TOYO":
                    return "5";
                case "RENA":
                    return "6";
                case "FORD":
                    return "7";
                default:
                    return "8";
            }
        }

        private List<string> GetAdicionais(int empresa, int revenda, int proposta, int negociacao)
        {
            // The :name placeholders bind by name to the anonymous object's members; each matching
            // accessory contributes one description, possibly an empty list.
            string sql =
                " SELECT VA.DES_ACESSORIO as DesAcessorio FROM VEI_ACESSORIO_NEGOCIACAO VAN\n" +
                "                                    INNER JOIN VEI_ACESSORIO VA ON(VA.EMPRESA = VAN.EMPRESA  AND VAN .ACESSORIO =VA.ACESSORIO)  \n" +
                "                                  WHERE VAN.EMPRESA = :empresa AND VAN.REVENDA = :revenda AND VAN.PROPOSTA = :proposta AND VAN.NEGOCIACAO = :negociacao";

            var lista = DbContext.ObterLista<string>(sql, new { empresa, revenda, proposta, negociacao }, asNoLock: true);
            return lista;
        }

        private static void ValidaCancelamentoPropostaSalesForce(ref SaleForceZalvirioProposal_cModel.ProposalCModel proposta)
        {
            // Only status 3 gets a cancellation reason; every other status clears the reason, the
            // refund key and the cancellation date.
            if (proposta.Status__c == 3)
            {
                proposta.CancellationReason__c = "C7";

                if (proposta.InvoiceStatus__c == "Cancelada")
                {
                    // A date already set by FormatarDatasJson is kept; otherwise today's date is
                    // used.
                    proposta.InvoiceCancellationDate__c = !string.IsNullOrEmpty(proposta.InvoiceCancellationDate__c) ? proposta.InvoiceCancellationDate__c : DateTime.Parse(DateTime.Now.ToString()).ToString("yyyy-MM-dd");
                    // The invoice key moves to the refund field and the original field is blanked,
                    // so the key appears in only one of the two.
                    proposta.InvoiceKeyRefund__c = proposta.InvoiceKey__c;
                    proposta.InvoiceKey__c = "";
                }
                else
                {
                    // A canceled proposal whose invoice is not "Cancelada" carries no cancellation
                    // date or refund key.
                    proposta.InvoiceCancellationDate__c = null!;
                    proposta.InvoiceKeyRefund__c = "";
                }
            }
            else
            {
                proposta.CancellationReason__c = "";
                proposta.InvoiceKeyRefund__c = "";
                proposta.InvoiceCancellationDate__c = null!;
            }
        }
    }
}
