/*
 * Exports one customer's records as semicolon-delimited UTF-8 text for the company and dealership
 * given. GetArquivo first finds the customer by CPF or CNPJ, then uses that customer's internal
 * code to load invoices, titles and service orders. It writes four legend lines, then one C01 line
 * for the customer, then N01, T01 and O01 lines for each invoice, title and service order, and
 * returns the bytes. The header text and the record-writing code must keep the same field order.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelveLin.Faturamento.Modulos
{
    public class FatGeraArqPortabilidadeLgpdModulo : BaseModulo
    {
        /// <summary>
        /// Service orders carry a contact rather than a customer, so the join on company,
        /// dealership and contact links each order to the contact's CLIENTE. Rows come back by
        /// emission date.
        /// </summary>
        private List<DadosOS> GetDadosOS(int CodigoCliente, int Empresa, int Revenda)
        {
            var queryOS = @"SELECT 
                               OFS.NRO_OS AS NumeroOS, 
                               OFS.DTA_EMISSAO AS DtaEmissao, 
                               OFS.DTA_ENCERRAMENTO AS DtaEncerramento, 
                               OFS.DTA_CONCLUSAO AS DtaConclusao, 
                               OFS.KILOMETRAGEM AS Kilometragem
                             FROM OFI_ORDEM_SERVICO OFS
                             INNER JOIN CAC_CONTATO CC ON 
                                       (CC.EMPRESA = OFS.EMPRESA
                                    AND CC.REVENDA = OFS.REVENDA
                                    AND CC.CONTATO = OFS.CONTATO)
                             WHERE CC.CLIENTE = :CodigoCliente
                               AND OFS.EMPRESA = :Empresa
                               AND OFS.REVENDA = :Revenda
                             ORDER BY DTA_EMISSAO";

            return base.DbContext.Query<DadosOS>(queryOS, new
            {
                CodigoCliente,
                Empresa,
                Revenda
            });
        }

        /// <summary>
        /// Invoice headers are filtered straight on CLIENTE. They are sorted by date and then by
        /// number, so invoices from the same day still come out in a fixed order.
        /// </summary>
        private List<DadosNotasFiscais> GetDadosNotas(int CodigoCliente, int Empresa, int Revenda)
        {
            var queryNotas = @"SELECT 
                              NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, 
                              SERIE_NOTA_FISCAL AS SerieNotaFiscal, 
                              DTA_ENTRADA_SAIDA AS DtaEntradaSaida, 
                              STATUS AS Status, 
                              TOT_NOTA_FISCAL AS TotNotaFiscal
                            FROM FAT_MOVIMENTO_CAPA
                              WHERE CLIENTE = :CodigoCliente
                              AND EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                            ORDER BY DTA_ENTRADA_SAIDA, NUMERO_NOTA_FISCAL";

            return base.DbContext.Query<DadosNotasFiscais>(queryNotas, new
            {
                CodigoCliente,
                Empresa,
                Revenda
            });
        }

        /// <summary>
        /// Titles are sorted by title and then by duplicata, so all installments of one title stay
        /// together.
        /// </summary>
        private List<DadosTitulos> GetDadosTitulos(int CodigoCliente, int Empresa, int Revenda)
        {
            var queryTitulos = @"SELECT
                                FT.TITULO AS Titulo,
                                FT.DUPLICATA AS Duplicata,
                                FT.HISTORICO AS Historico,
                                FT.VAL_TITULO AS ValTitulo
                            FROM FIN_TITULO FT
                            WHERE FT.CLIENTE = :CodigoCliente
                              AND FT.EMPRESA = :Empresa
                              AND FT.REVENDA = :Revenda
                            ORDER BY FT.TITULO, FT.DUPLICATA";

            return base.DbContext.Query<DadosTitulos>(queryTitulos, new
            {
                CodigoCliente,
                Empresa,
                Revenda
            });
        }
        /// <summary>
        /// The subquery picks CGC when FISJUR is 'J' and CPF otherwise, so the Cpf argument matches
        /// a company's CNPJ or a person's CPF as text. Address, district, state, city and email use
        /// the billing or home value first and fall back to the delivery or work value when it is
        /// null.
        /// </summary>
        private DadosCliente GetDadosCliente(string Cpf)
        {
            var queryCliente = @"SELECT
  FC.CLIENTE AS Cliente,
  PESSOA.CPF_CNPJ AS Cpf, 
  FC.NOME AS Nome,
    COALESCE(FC.LOGRADOURO_COBRANCA, FC.LOGRADOURO_ENTREGA) AS Endereco,
    COALESCE(FC.BAIRRO_COBRANCA, FC.BAIRRO_ENTREGA) AS Bairro,
    COALESCE(FC.UF_COBRANCA, FC.UF_ENTREGA) AS Estado,
    COALESCE(FC.MUNICIPIO_COBRANCA, FC.MUNICIPIO_ENTREGA) AS Cidade,
    COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) AS Email,
    CAST(FC.TELEFONE AS VARCHAR(10)) AS Telefone,
    CAST(FC.CELULAR AS VARCHAR(10)) AS Celular
FROM FAT_CLIENTE FC
  INNER JOIN (
        SELECT FC2.CLIENTE,
            CASE
                WHEN (FC2.FISJUR = 'J') THEN
                    CAST(FPJ.CGC AS VARCHAR(14))
                ELSE
                    CAST(FPF.CPF AS VARCHAR(11))
            END CPF_CNPJ
        FROM FAT_CLIENTE FC2
            LEFT JOIN FAT_PESSOA_FISICA FPF ON
                (FPF.CLIENTE = FC2.CLIENTE)
            LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON
                (FPJ.CLIENTE = FC2.CLIENTE)
    ) PESSOA ON (FC.CLIENTE = PESSOA.CLIENTE)
WHERE
    CPF_CNPJ = :Cpf";

            return base.DbContext.QueryFirst<DadosCliente>(queryCliente, new { Cpf });
        }
        /// <summary>
        /// Writes one legend line per record type, naming its fields in the order GetArquivo writes
        /// them. Bairro is selected but not listed or written.
        /// </summary>
        private void MontaCabecalho(StreamWriter SW)
        {
            var CampoCliente = "C01 - Informações do Cliente. Campos: Nome;Cpf;Endereço;Estado;Cidade;Email;Telefone;Celular";
            SW.WriteLine(CampoCliente);

            var CampoNota = "N01 - Informações das Notas Fiscais do Cliente. Campos: Numero;Serie;Data;Status;Total";
            SW.WriteLine(CampoNota);

            var CampoTitulo = "T01 - Informações dos Titulos do Cliente. Campos: Numero;Duplicata;Valor;Descrição";
            SW.WriteLine(CampoTitulo);

            var CampoOS = "O01 - Informações das Ordens de Serviço do Cliente. Campos: Numero;DataDeEmissão;Kilometragem;DataDeConclusão;DataDeEncerramento";
            SW.WriteLine(CampoOS);
        }
        /// <summary>
        /// Cpf selects the customer across all companies. Empresa and Revenda only filter the three
        /// child queries.
        /// </summary>
        public byte[] GetArquivo(int Empresa, int Revenda, string Cpf)
        {
            FatGeraArqPortabilidadeLgpdModel model = new FatGeraArqPortabilidadeLgpdModel();

            model.Cliente = GetDadosCliente(Cpf);

            // The three child queries need the customer's code, so they run only when the lookup
            // returned a customer.
            if (model.Cliente != null)
            {
                model.NotasFiscais = GetDadosNotas(model.Cliente.Cliente, Empresa, Revenda);

                model.Titulos = GetDadosTitulos(model.Cliente.Cliente, Empresa, Revenda);

                model.OrdemServico = GetDadosOS(model.Cliente.Cliente, Empresa, Revenda);
            }
            using (var ms = new MemoryStream())
            {
                // A StreamWriter with Encoding.UTF8 writes the UTF-8 byte-order mark before the
                // first line.
                var sw = new StreamWriter(ms, Encoding.UTF8);

                MontaCabecalho(sw);

                // Reads model.Cliente with null-conditional access, so the fields are empty when the
                // lookup above found no customer.
                sw.WriteLine("C01;" + model.Cliente?.Nome + ";" + model.Cliente?.Cpf + ";" + model.Cliente?.Endereco + ";" + model.Cliente?.Estado + ";" + model.Cliente?.Cidade + ";" + model.Cliente?.Email + ";" + model.Cliente?.Telefone + ";" + model.Cliente?.Celular);

                // ToString("d") uses the short date pattern of the current culture. The format
                // "{0:.00}" gives two decimals and no leading zero: 0.5 becomes ".50" and 1234.5
                // becomes "1234.50".
                foreach (var NotaFiscal in model.NotasFiscais)
                    sw.WriteLine("N01;" + ((FatMovimentoCapaModel)NotaFiscal).NumeroNotaFiscal + ";" + ((FatMovimentoCapaModel)NotaFiscal).SerieNotaFiscal + ";" + ((FatMovimentoCapaModel)NotaFiscal).DtaEntradaSaida.ToString("d") + ";" + NotaFiscal.Status + ";" + string.Format("{0:.00}", NotaFiscal.TotNotaFiscal));

                foreach (var Titulo in model.Titulos)
                {
                    // A null Historico becomes "" so that the Trim call below cannot throw.
                    if (string.IsNullOrEmpty(Titulo.Historico))
                    {
                        Titulo.Historico = "";
                    }
                    // A null ValTitulo is written as 0, which appears as ".00".
                    sw.WriteLine("T01;" + Titulo.Titulo + ";" + Titulo.Duplicata + ";" + string.Format("{0:.00}", Titulo.ValTitulo.GetValueOrDefault(0)) + ";" + Titulo.Historico.Trim());
                }
                // Conclusion and closing dates are nullable. A null date leaves its field empty,
                // so the line still has six fields.
                foreach (var OS in model.OrdemServico)
                    sw.WriteLine("O01;" + OS.NumeroOS + ";" + OS.DtaEmissao.ToString("d") + ";" + OS.Kilometragem + ";" + OS.DtaConclusao?.ToString("d") + ";" + OS.DtaEncerramento?.ToString("d"));

                // Flush pushes buffered text into the MemoryStream before the bytes are read.
                // ToArray still works after Dispose closes the stream.
                sw.Flush();
                sw.Dispose();
                return ms.ToArray();
                
            }
        }
    }
}
