/*
 * Serves a QR payment flow for invoicing. It filters a list of payment conditions down to those
 * with payment type 'Q' for a company. It fills payer and address data from a customer record. It
 * writes the payment identifiers it receives onto the receivable titles of an invoice. It also
 * gets the next external order number. AtualizaTitulo first finds the invoice's titles, then pairs
 * each payment with a title by position and hands each pair to AtualizaTituloQRBeltaro.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Descritivo de BuscaPagamentoQRBeltaroModulo.
    /// </summary>
    public class BuscaPagamentoQRBeltaroModulo : BaseModulo
    {
    

        /// <summary>
        /// Returns only those of the given condition codes that exist for the company with
        /// TIPO_PAGTO equal to 'Q'. For example, [3, 8, 12] where only 8 has type 'Q' yields [8].
        /// </summary>
        private List<int> RetornaCondicoesQRBeltaro(int[] Condicoes, int Empresa)
        {
            string sql = "SELECT CON.CONDICAO as Con FROM FAT_CONDICAO_PAGAMENTO CON WHERE CON.CONDICAO IN :Condicoes " +
                "AND CON.TIPO_PAGTO = :Pagamento AND CON.EMPRESA = :Empresa";

            return DbContext.ObterListaScalar<int>(sql, new { Condicoes, Pagamento = 'Q', Empresa });
        }

        public BuscaPagamentoQRBeltaroResult BuscaPagamentoQRBeltaro(BuscaPagamentoQRBeltaroRequest R)
        {
            BuscaPagamentoQRBeltaroResult Retorno = new BuscaPagamentoQRBeltaroResult()
            {
                Condicoes = RetornaCondicoesQRBeltaro(R.Condicoes, R.Empresa)
            };

            return Retorno;
        }

        /// <summary>
        /// When the customer is not found, the result comes back as built by its constructor, with
        /// no field set here.
        /// </summary>
        public BuscaInformacaoPagamentoQRBeltaroResult BuscaPagador(int Cliente)
        {
            FatClienteModel clienteInformacao = new FatClienteModulo().GetFatCliente(Cliente);

            BuscaInformacaoPagamentoQRBeltaroResult Retorno = new BuscaInformacaoPagamentoQRBeltaroResult();

            if (clienteInformacao != null)
            {
                //informacoes cliente
                var SPL = clienteInformacao.Nome.Split(' ');

                Retorno.Pagador.first_name = SPL[0];
                Retorno.Pagador.last_name = SPL[SPL.Length - 1];
                // The work e-mail is used only when the home e-mail is exactly the empty string.
                Retorno.Pagador.email = clienteInformacao.EMailCasa != "" ? clienteInformacao.EMailCasa : clienteInformacao.EMailTrabalho;
                Retorno.Pagador.external_code = "";
                Retorno.Pagador.client_phone.area_code = clienteInformacao.DDDCelular.ToString() != "" ? clienteInformacao.DDDCelular.ToString() : clienteInformacao.DDDTelefone.ToString();
                Retorno.Pagador.client_phone.number = clienteInformacao.Celular.ToString() != "" ? clienteInformacao.Celular.ToString() : clienteInformacao.Telefone.ToString();
                Retorno.Pagador.client_phone.extension = "";
                Retorno.Pagador.client_identification._type = "";
                Retorno.Pagador.client_identification.number = "";
                Retorno.Endereco.city = clienteInformacao.MunicipioEntrega;
                Retorno.Endereco.district = clienteInformacao.BairroEntrega;
                Retorno.Endereco.street = clienteInformacao.LogradouroEntrega;
                // The CEP is read as a number and printed with eight digits and leading zeros, so
                // 1310100 becomes "01310100".
                Retorno.Endereco.postal_code = Convert.ToInt64(clienteInformacao.CepEntrega).ToString("00000000");
                Retorno.Endereco.number = clienteInformacao.NumeroEntrega.ToString();
                Retorno.Endereco.state = clienteInformacao.UfEntrega;

            }

            return Retorno;
        }

        /// <summary>
        /// Sets the payment id, payment method and POS id on one title, matched by all six key
        /// columns read from the QRTitulo. The names in the anonymous object must match the
        /// placeholders in the SQL.
        /// </summary>
        private void AtualizaTituloQRBeltaro(QRTitulo Titulo, string PaymentId, string PaymentMethod, string PosId)
        {
            string sql = "UPDATE FIN_TITULO SET PAYMENT_ID = :PaymentId, PAYMENT_METHOD = :PaymentMethod, POS_ID = :PosId WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente AND TIPO = :Tipo";
            DbContext.Execute(sql, new { Titulo.Empresa, Titulo.Revenda, Titulo.Cliente, Titulo.Duplicata, Titulo.Tipo, Titulo.Titulo, PaymentId, PaymentMethod, PosId });
        }

        /// <summary>
        /// The result is the same constant string whether it updated several titles or none.
        /// </summary>
        public string AtualizaTitulo(AtualizaPagamentoModel Payload)
        {
            // Reaches the titles through the invoice's operation: invoice header, then
            // GER_OPERACAO, then FIN_TITULO. It keeps only type 'CT' titles whose condition
            // appears in the payments. The ORDER BY fixes which title each payment is paired with
            // below.
            string Sql = @"SELECT FT.EMPRESA as Empresa, FT.REVENDA as Revenda, FT.TITULO as Titulo, FT.DUPLICATA as Duplicata, FT.CLIENTE as Cliente, FT.TIPO as Tipo 
FROM FAT_MOVIMENTO_CAPA FMC
    INNER JOIN GER_OPERACAO GO ON (GO.EMPRESA = FMC.EMPRESA AND GO.REVENDA = FMC.REVENDA AND FMC.OPERACAO = GO.OPERACAO)
    INNER JOIN FIN_TITULO FT ON (FT.EMPRESA = GO.EMPRESA AND FT.REVENDA = GO.REVENDA AND FT.OPERACAO = GO.OPERACAO)
WHERE FMC.EMPRESA = :Empresa AND FMC.REVENDA = :Revenda AND FMC.NUMERO_NOTA_FISCAL = :NumeroNota AND FMC.SERIE_NOTA_FISCAL = :SerieNota AND FMC.CONTADOR = :ContadorNota AND FMC.TIPO_TRANSACAO = :TipoTransacao AND FT.TIPO = 'CT' AND FT.CONDICAO IN :Condicoes
ORDER BY FT.TITULO ASC";
            // The set removes repeated conditions, so payments with conditions 5, 5 and 7 query IN
            // (5, 7).
            HashSet<int> SetCondicoes = new HashSet<int>();
            Payload.Pagto.Pagamentos.ForEach(Item => SetCondicoes.Add(Item.Condicao));
            List<QRTitulo> Titulos = DbContext.Query<QRTitulo>(Sql,
                    new
                    {
                        Payload.Empresa,
                        Payload.Revenda,
                        Payload.NumeroNota,
                        Payload.SerieNota,
                        Payload.TipoTransacao,
                        Payload.ContadorNota,
                        Condicoes = SetCondicoes.ToList()
                    }
                );

            // The x-th payment in list order goes to the x-th title by ascending TITULO. The loop
            // stops at the shorter list, so with 3 payments and 2 titles the third payment is not
            // written anywhere.
            for (int x = 0; x < Payload.Pagto.Pagamentos.Count && x < Titulos.Count; x++)
            {
                AtualizaTituloQRBeltaro(Titulos[x], Payload.Pagto.Pagamentos[x].PaymentID, Payload.Pagto.Pagamentos[x].PaymentMethod, Payload.PosId);
            }

            return "Atualiado";
        }

        /// <summary>
        /// Creates a new FuncoesGerais on each call. It passes table FAT_QRLINX_PAGAMENTO, column
        /// ORDER_NUMBEREXT and 1 to BuscaProximoNumero and returns its result unchanged.
        /// </summary>
        public int BuscaOrderNumberext(int Empresa, int Revenda)
        {
           FuncoesGerais Funcoes = new FuncoesGerais();
           return Funcoes.BuscaProximoNumero(Empresa, Revenda, "FAT_QRLINX_PAGAMENTO", "ORDER_NUMBEREXT", 1);
        }
    }
}
