/*
 * Builds a wa.me link that opens a WhatsApp chat with a customer, optionally with prefilled text
 * that lists parts, services, totals and payments. IniciaConversaWhatsapp looks up the customer of
 * a contact and reads the mobile country code, area code and number. When any of them is missing,
 * it raises the collected validation messages; otherwise it wraps the data in a message model and
 * returns the link. GetTextoWhatsApp formats the items with WhatsApp markup (asterisks for bold,
 * tildes for strikethrough, triple backticks for monospace) and turns line breaks into %0a. For
 * the grand total it queries the attendance type using the Empresa, Revenda and Contato fields.
 * Only the three-argument constructor sets those fields.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using static System.Net.WebRequestMethods;



namespace MelveLin.Geral.Modulos
{
    public class WhatsappModulo : BaseModulo
    {
        /// <summary>
        /// Read only by ObtemTipoServicoOs as query parameters. They stay zero when the
        /// parameterless constructor is used.
        /// </summary>
        private  int     Empresa;
        private  int     Revenda;
        private  long    Contato;

        public WhatsappModulo()
        {

        }

        public WhatsappModulo(int empresa, int revenda, long contato)
        {
            Empresa = empresa;
            Revenda = revenda;
            Contato = contato;
        }

        // Inicia a conversa pelo whatsApp
        public RetornoWhatsAppModel IniciaConversaWhatsapp(int empresa, int revenda, long contato)  //modelos voce esta recebendo os dados do cliente (pais,ddd,celular,url)
        {
            // Collects the validation messages so they are raised together as one exception.
            ExceptionList list = new ExceptionList();
            // Resolves the customer code of the contact. That code drives the phone lookup below.
            string sql =  $"select cliente from cac_contato where empresa = {empresa} and revenda = {revenda} and contato = {contato}";

            //recupera o dados do cliente
            int cliente = DbContext.ExecuteScalar<int>(sql);

            //busca dados do celular do cliente
            DadosCelularCliente modelWhats = ObtemDadosCelularDoCliente(cliente);

            //Valida os dados do telefone celular (País, DDD e Número)
            List<string> validacoes = ValidaDadosCliente(modelWhats);


            //Se não é valido ele retorna mensagem que não foi possível enviar a mensagem!!
            if (validacoes.Any())
            {
                // Each missing phone part adds its own message, so up to three lines are reported.
                list.AddMessages(validacoes); //adiciona cada erro em uma linha
                list.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
                return new RetornoWhatsAppModel();
            }

            // The message model is built from the phone data alone. GetURLWhatsApp then renders
            // its text into the link.
            MensagemWhatsAppModel mensagem = new MensagemWhatsAppModel(modelWhats);


            RetornoWhatsAppModel retornoWhats = new RetornoWhatsAppModel()
            {
                Url = GetURLWhatsApp(mensagem),
                Sucesso = true
            };


            return retornoWhats;
        }


        public string GetURLWhatsApp(MensagemWhatsAppModel mensagem)
        {
            // Uses the stored phone parts and the rendered text. An empty text yields a link with
            // no prefilled message.
            return GetURLWhatsApp(mensagem.dadosCelularCliente.PaisCelular, mensagem.dadosCelularCliente.DDDCelular, mensagem.dadosCelularCliente.NumeroCelular, GetTextoWhatsApp(mensagem));
        }

        public string GetURLWhatsApp(int? paisCelular, int? dddCelular, long? numeroCelular, string mensagem = "")
        {
            string url = $"https://wa.me/{paisCelular}{dddCelular}{numeroCelular}";

            if (mensagem.Length > 0)
            {
                // GetTextoWhatsApp already turned CRLF into "%0a". Escaping turns its "%" into
                // "%25", so the Replace restores "%0a" and the line breaks survive.
                url += $"/?text={Uri.EscapeDataString(mensagem).Replace("%250a", "%0a")}";
            }

            return url;
        }

        //Valida se pais, o ddd e o número celular foram informador
        public List<string> ValidaDadosCliente(DadosCelularCliente modelWhats)
        {
            List<string> retorno = new List<string>();

            // The "<= 0" test is false for null, so the explicit null test is what catches a
            // missing value.
            if (modelWhats.PaisCelular <= 0 || modelWhats.PaisCelular == null)
                retorno.Add("Informar código País Celular no cadastro do cliente. ");

            if (modelWhats.DDDCelular <= 0 || modelWhats.DDDCelular == null)
                retorno.Add("Informar DDD Celular no cadastro do cliente. ");

            if (modelWhats.NumeroCelular <= 0 || modelWhats.NumeroCelular == null)
                retorno.Add("Informar Número Celular no cadastro do cliente. ");

            return retorno;
        }

        //Obtem os dados do telefone cedular (Pais, DDD e número)
        public DadosCelularCliente ObtemDadosCelularDoCliente(int cliente)
        {

            // The column aliases match the property names of DadosCelularCliente so the row maps
            // onto it.
            string sql = $@"SELECT FC.PAIS_CELULAR PaisCelular, 
                                FC.DDD_CELULAR DddCelular, 
                                FC.CELULAR NumeroCelular,
                                FC.CLIENTE CodigoCliente
                           FROM FAT_CLIENTE FC
                          WHERE FC.CLIENTE = {cliente}";
            return DbContext.Obter<DadosCelularCliente>(sql);
        }

        //Obtem o tipo de servico à partir da informação de que a OS é de serviço interno
        public char ObtemTipoServicoOs()
        {

            // Returns 'I' when only the internal flag is 'S' and the others are 'N' or null.
            // Returns 'G' when only the warranty flag is 'S'. Every other combination, including
            // no flags set, falls through to 'E'.
            string sql = @"SELECT CASE 
                                 WHEN OA.SERVICO_INTERNO = 'S' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_GARANTIA, 'N') = 'N' THEN 
                                   'I' 
                                 WHEN COALESCE(OA.SERVICO_INTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND OA.SERVICO_GARANTIA = 'S' THEN 
                                   'G'
                                 ELSE 
                                   'E'
                               END TipoServicoOs
                          FROM OFI_ATENDIMENTO OA
                         WHERE OA.EMPRESA = :Empresa
                           AND OA.REVENDA = :Revenda
                           AND OA.CONTATO = :Contato";
            // Bound from the instance fields, not from the message. The constructor that sets them
            // must therefore have been used.
            return DbContext.ObterScalar<char>(sql, new { Empresa, Revenda, Contato});
        }

        public string GetTextoWhatsApp(MensagemWhatsAppModel mensagem)
        {
            //Valida se tem tiem a ser impresso na mensagem
            if ((mensagem.Servicos == null || mensagem.Servicos.Count == 0) && (mensagem.Pecas == null || mensagem.Pecas.Count == 0))
                return "";

            // Dash line printed once, after the services block.
            var tamanholinha = 60;
            var separador = "".PadRight(tamanholinha, '-');


            // Money format with a comma for decimals, a dot for groups, two decimals and invariant
            // group sizes of three. For example, 1234.5 → "1.234,50".
            NumberFormatInfo NumberInfo = new NumberFormatInfo();
            NumberInfo.NumberDecimalSeparator = ",";
            NumberInfo.NumberGroupSeparator = ".";
            NumberInfo.NumberDecimalDigits = 2;
            NumberInfo.NumberGroupSizes = NumberFormatInfo.InvariantInfo.NumberGroupSizes;

            StringBuilder mensagemRetorno = new StringBuilder();

            double totalNumServico = 0;
            double totalNumPeca = 0;

            double totalDescBruto = 0;
            double totalDescBrutoOutros = 0;
            double totalDescFractFranquia = 0;


            string totalLinhas      = "";
            string valorSomaDescFormatado = "";
            

            // cabeçalho
            if (!string.IsNullOrEmpty(mensagem.Titulo))
            {
                mensagemRetorno.AppendLine(mensagem.Titulo);
            }

            // cabeçalho
            if (!string.IsNullOrEmpty(mensagem.Saudacao))
            {
                mensagemRetorno.AppendLine("");
                // Normalises the greeting to "\n" and splits it, so each line goes through
                // AppendLine. This also overwrites the model's Saudacao.
                mensagem.Saudacao = mensagem.Saudacao.Replace(Environment.NewLine, "\n");
                mensagem.Saudacao.Split('\r', '\n').ToList().ForEach(linha => {
                    mensagemRetorno.AppendLine(linha);
                    });
                mensagemRetorno.AppendLine("");
            }


            // itens
            if (mensagem.Pecas != null && mensagem.Pecas.Count > 0)
            {
                mensagemRetorno.AppendLine("*Peças*");
                foreach (ProdutoServicoWhatsappModel peca in mensagem.Pecas)
                {
                    
                    // The description is cut or padded to exactly 15 characters; a null
                    // description gives 15 spaces.
                    string descricao   = (peca.Descricao?.Length > 15 ? peca.Descricao.Substring(0, 15) : peca.Descricao ?? "").PadRight(15, ' ');
                    // Quantity uses "N2" with the current culture, not NumberInfo.
                    string quantidade  = peca.Quantidade.ToString("N2").PadLeft(4, ' ');
                    string valorUnit = peca.ValorUnitario.ToString("N", NumberInfo).PadLeft(7, ' ');
                    // The padding width of 7 includes the asterisks. Longer values are not cut.
                    string valorTotal = ("*" + peca.ValorTotal.ToString("N", NumberInfo) + "*").PadLeft(7, ' ');
                    string valorDesconto = "";

                    // se a peça não foi aprovada
                    if (peca.Aprovado.Equals('N'))
                    {
                        descricao   = "~" + descricao.Trim()    + "~";
                        quantidade  = "~" + quantidade          + "~";
                        valorUnit = "~" + valorUnit.Trim()    + "~";
                        valorTotal  = "~" + valorTotal.Trim()   + "~";
                    }

                    // se houver desconto
                    if (peca.ValorDesconto != null && peca.ValorDesconto > 0)
                    {
                        // With a discount, the first line shows the gross value (ValorTotal plus
                        // discount) in monospace. A second line shows the discount and the net
                        // total. For example, a ValorTotal of 90 with a discount of 10 shows
                        // "100,00", then "DESCONTO: -10,00 = *90,00*". Discounts are summed
                        // whether or not the item is approved.
                        valorTotal = "```" + (peca.ValorTotal + peca.ValorDesconto!.Value).ToString("N", NumberInfo).PadLeft(7, ' ') + "```";
                        valorDesconto = peca.ValorDesconto!.Value.ToString("N", NumberInfo);
                        totalDescBrutoOutros += (double)peca.ValorDesconto!;
                    }

                    mensagemRetorno.AppendLine($"{descricao} ({quantidade} X {valorUnit}) = {valorTotal}");

                    if (peca.ValorDesconto != null && peca.ValorDesconto > 0)
                        mensagemRetorno.AppendLine($"```{"DESCONTO: ".PadLeft(26)} -{valorDesconto} =``` {("*" + peca.ValorTotal.ToString("N", NumberInfo) + "*").PadLeft(7, ' ')}");


                    // Franchise discounts are summed across every item, approved or not. The sum
                    // is subtracted from the grand total.
                    if (peca.ValorDescontoFranquia > 0)
                    {
                        totalDescFractFranquia += peca.ValorDescontoFranquia;
                    }
                }

                // esta linha soma o total das peças que não foram reprovada
                totalNumPeca = mensagem.Pecas.Where(x => x.Aprovado != 'N').Sum(p => p.ValorTotal);
            } 



            if (mensagem.Servicos != null && mensagem.Servicos.Count > 0)
            {
                mensagemRetorno.AppendLine("*Serviços*");
                foreach (ProdutoServicoWhatsappModel servico in mensagem.Servicos)
                {
                    string descricao    = (servico.Descricao?.Length > 15 ? servico.Descricao.Substring(0, 15) : servico.Descricao ?? "").PadRight(15, ' ');
                    string quantidade   = servico.Quantidade.ToString("N2").PadLeft(4, ' ');
                    string valorUnit  = servico.ValorUnitario.ToString("N", NumberInfo).PadLeft(7, ' ');
                    string valorTotal   = ("*" + servico.ValorTotal.ToString("N", NumberInfo) + "*").PadLeft(7, ' ');
                    string valorDesconto = "";

                    // Same markup rules as for parts, except that the quantity is also trimmed
                    // here.
                    if (servico.Aprovado.Equals('N'))
                    {
                        descricao   = "~" + descricao.Trim()    + "~";
                        quantidade   = "~" + quantidade.Trim()  + "~";
                        valorUnit = "~" + valorUnit.Trim()    + "~";
                        valorTotal   = "~" + valorTotal.Trim()  + "~";
                    }

                    // se houver desconto
                    if (servico.ValorDesconto != null && servico.ValorDesconto > 0)
                    {
                        valorTotal = "```" + (servico.ValorTotal + servico.ValorDesconto!.Value).ToString("N", NumberInfo).PadLeft(7, ' ') + "```";
                        valorDesconto = servico.ValorDesconto!.Value.ToString("N", NumberInfo);

                        totalDescBrutoOutros += (double)servico.ValorDesconto!;
                    }

                    mensagemRetorno.AppendLine($"{descricao} ({quantidade} X {valorUnit}) = {valorTotal}");

                    if (servico.ValorDesconto != null && servico.ValorDesconto > 0)
                        mensagemRetorno.AppendLine($"```{"DESCONTO: ".PadLeft(26)} -{valorDesconto} =``` {("*" + servico.ValorTotal.ToString("N", NumberInfo) + "*").PadLeft(7, ' ')}");

                    if (servico.ValorDescontoFranquia > 0)
                    {
                        totalDescFractFranquia += servico.ValorDescontoFranquia;
                    }
                }

                // Printed only when services exist, closing the item list before the totals.
                mensagemRetorno.AppendLine(separador);

                // esta linha soma o total dos serviçes que não foram reprovada
                totalNumServico = mensagem.Servicos.Where(x => x.Aprovado != 'N').Sum(p => p.ValorTotal);
            } 

            mensagemRetorno.AppendLine("");


            // Separate subtotals appear only when both services and parts have a positive approved
            // total.
            if ((totalNumServico) > 0 && (totalNumPeca > 0))
            {
                totalLinhas = "Total Serviços:".PadRight(20, ' ');
                valorSomaDescFormatado = (totalNumServico.ToString("N", NumberInfo) ?? "").PadLeft(8, ' ');
                mensagemRetorno.AppendLine($"```{totalLinhas}{valorSomaDescFormatado}```");

                totalLinhas = "Total Peças:".PadRight(20, ' ');
                valorSomaDescFormatado = (totalNumPeca.ToString("N", NumberInfo) ?? "").PadLeft(8, ' ');
                mensagemRetorno.AppendLine($"```{totalLinhas}{valorSomaDescFormatado}```");
            }


            // The "Desconto Total" line is informative; the grand total below does not subtract
            // discounts again.
            if ((totalDescBruto + totalDescBrutoOutros) > 0)
            {
                totalLinhas = "Desconto Total:".PadRight(20, ' ');
                valorSomaDescFormatado = ((totalDescBruto + totalDescBrutoOutros).ToString("N", NumberInfo) ?? "").PadLeft(8, ' ');
                mensagemRetorno.AppendLine($"```{totalLinhas}{valorSomaDescFormatado}```");
            }

            // Shown only when some item has a franchise discount.
            if (totalDescFractFranquia > 0)
            {
                totalLinhas = "Franquia:".PadRight(20, ' ');
                valorSomaDescFormatado = (totalDescFractFranquia.ToString("N", NumberInfo) ?? "").PadLeft(8, ' ');
                mensagemRetorno.AppendLine($"```{totalLinhas}{valorSomaDescFormatado}```");
            }

            totalLinhas = "Total Geral:".PadRight(20, ' ');
            // Grand total = services (zero when the type is 'I') + parts − franchise. For example,
            // services 200, parts 100 and franchise 50 give 250,00 for type 'E' but 50,00 for type
            // 'I'.
            valorSomaDescFormatado = ((ObtemTipoServicoOs() == 'I' ? 0 : totalNumServico) + totalNumPeca - totalDescFractFranquia).ToString("N", NumberInfo).PadLeft(8, ' ');
            mensagemRetorno.AppendLine($"```{totalLinhas}{valorSomaDescFormatado}```");


            //Pagamentos
            if(mensagem.Pagamentos != null && mensagem.Pagamentos!.Count > 0)
            {
                // itens
                foreach (PagamentoWhatsappModel pagto in mensagem.Pagamentos!)
                {
                    // Each payment description is cut or padded to 20 characters so the values
                    // line up with the totals above.
                    totalLinhas = (pagto.Descricao?.Length > 20 ? pagto.Descricao.Substring(0, 20) : pagto.Descricao ?? "").PadRight(20, ' ');
                    valorSomaDescFormatado = (pagto.Valor.ToString("N", NumberInfo) ?? "").PadLeft(8, ' ');
                    mensagemRetorno.AppendLine($"```{totalLinhas}{valorSomaDescFormatado}```");
                }
            }

            // Finaliza a mensagem
            if (!string.IsNullOrEmpty(mensagem.ObservacoesFinalMensagem))
            {
                // The closing notes are appended last, without a blank line before them.
                mensagemRetorno.AppendLine(mensagem.ObservacoesFinalMensagem);
            }

            // retorna a mensagem do whatsApp
            return mensagemRetorno.ToString().Replace("\r\n", "%0a");
        }

    }
}
