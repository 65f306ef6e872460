/*
 * Builds the reply for importing an invoice into a vehicle exit. It loads the source invoice; for
 * sub-type "D" it checks the invoice's seller and verifies the invoice as a referenced one,
 * otherwise it copies the invoice's tax totals and note text into the result. The seller check
 * takes two calls: the first throws a yes/no dialog, and the client repeats the request with
 * PerguntaConsideraVendedorDaNotaEntrada filled.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Contabilidade.Modulo.AtivoFixo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculos.Modulos
{
    public partial class SaidaVeiculosModulo
    {
        public ImportarNotaFiscalResult ImportarNotaFiscalEletronica(ImportarNotaFiscalModel model)
        {
            var retorno = new ImportarNotaFiscalResult();
            // True when the resale's parts settings hold 'S' in NaoDescontarIcmsDesonerado. It is
            // used below only as the default when the source invoice leaves its own flag blank.
            var checkIcmsDesonerado = GerRevendaModulo.RetornaDadosPecas(model.Empresa, model.Revenda).NaoDescontarIcmsDesonerado == 'S';

            var fatVendedorModulo = new FatVendedorModulo();
            // The seller linked to the current user, compared further down with the seller of the
            // source invoice.
            var vendedorModulo = fatVendedorModulo.BuscaVendedorPorUsuario(model.Empresa, model.Revenda, model.Usuario, out int contCaixa);

            var faturamentoModulo = new FatMovimentoCapaModulo();
            // NumeroNotaFiscal must hold a value, because .Value on an empty nullable throws
            // InvalidOperationException before any lookup. The last argument is true only when the
            // request flags the reference as cancelled with 'S'.
            var notaOrigem = faturamentoModulo.ImportaNotaSaidaveiculo(model.Empresa, model.Revenda, model.NumeroNotaFiscal.Value, model.SerieNota, model.DataSaidaNf, model.Departamento, model.NFRefNotaCancelada == 'S');

            // A missing source invoice ends the import with an exception before any result field
            // is filled.
            if (notaOrigem == null)
            {
                throw new BeltaroException("Nota de Origem (informada) não foi localizada.");
            }
            if (model.NFRefNotaCancelada == 'S')
            {
                retorno.ContatoCancelIndevida = notaOrigem.Contato;
            }
            // Only sub-type "D" takes this branch. It returns the source invoice's key rather than
            // its values.
            if (model.SubTipoTransacao == "D")
            {
                var modulo = new FatVendedorModulo();
                var Vendedor = modulo.RetornaVendedorNotaFiscal(notaOrigem.Empresa, notaOrigem.Revenda, notaOrigem.NumeroNotaFiscal, notaOrigem.SerieNotaFiscal, notaOrigem.TipoTransacao, notaOrigem.Contador);

                // No question is asked when the source invoice has no seller or when it matches
                // the user's own seller; VendedorDevol then keeps its default.
                if (Vendedor != null && vendedorModulo != Vendedor.Vendedor)
                {
                    // With no answer yet, the method stops by throwing the yes/no dialog with the
                    // PerguntaSimNao code, and the caller answers and sends the request again. Any
                    // non-empty answer takes the else branch and returns the invoice's seller.
                    if (string.IsNullOrEmpty(model.PerguntaConsideraVendedorDaNotaEntrada))
                    {
                        var pergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Considerar para esta nota de saída o vendedor da nota fiscal da entrada do veículo: [{Vendedor.Vendedor + "-" + Vendedor.Nome}]?");
                        throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: pergunta);
                    }
                    else
                    {
                        retorno.VendedorDevol = Vendedor.Vendedor;
                    }
                }
                // The key is copied from the source invoice, not from the request, so the
                // verification below uses the stored values.
                retorno.NumeroNotaFiscal = notaOrigem.NumeroNotaFiscal;
                retorno.SerieNota = notaOrigem.SerieNotaFiscal;
                retorno.Contador = notaOrigem.Contador;
                retorno.TipoTransacao = notaOrigem.TipoTransacao;

                var notaFiscalReferenciada = new VerificaNotaFiscalModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    NumeroReferenciada = retorno.NumeroNotaFiscal,
                    SerieReferenciada = retorno.SerieNota,
                    TransReferenciada = retorno.TipoTransacao,
                    ContadorReferenciada = retorno.Contador,
                    AjusteEstorno = 'N'
                };

                // The copied key is checked as a referenced invoice with AjusteEstorno forced to
                // 'N'. An exception thrown there ends the import.
                VerificaNotaFiscalVeiculo(notaFiscalReferenciada);
            }
            else
            {
                // Every sub-type other than "D" reports 0 in VendedorDevol.
                retorno.VendedorDevol = 0;
                //Se for nota com referência cancelada ou se a nota informada estiver completa para ajuste de estorno
                if (model.NFRefNotaCancelada == 'S' || (model.NumeroNotaFiscal > 0 && model.SerieNota != null && model.TipoTransacao != null && model.Contador != null && model.AjusteEstorno == 'S'))
                {
                    // These fields are filled only for a cancelled reference or for a full key
                    // with AjusteEstorno 'S'. A null NumeroNotaFiscal makes the lifted > 0 test
                    // false. Otherwise vehicle, customer and totals stay at their defaults.
                    retorno.Veiculo = notaOrigem.Veiculo;
                    // A null customer becomes 0.
                    retorno.Cliente = notaOrigem.Cliente ?? default(int);
                    // The net total is the invoice total minus its discount, with each null read
                    // as 0. A total of 50,000.00 with a discount of 2,000.00 gives 48,000.00; a
                    // null discount leaves 50,000.00.
                    retorno.ValTotal = (notaOrigem.TotNotaFiscal ?? 0) - (notaOrigem.Valdesconto ?? 0);
                    retorno.PrecoPublico = notaOrigem.ValTotal;
                }
                // The tax values from here on are copied in every non-"D" case. Nullable values
                // pass through as they are, except where ?? 0 turns null into 0.
                retorno.CheckboxSomaIpiBIcms = notaOrigem.SomaIpiBaseIcms == 'S';
                retorno.ValBaseIcms = notaOrigem.ValBaseIcms;
                retorno.ValBaseIcmsRetido = notaOrigem.ValBaseIcmRetido;
                retorno.ValIcmsRetido = notaOrigem.ValIcmsRetido;
                retorno.ValorIcms = notaOrigem.ValIcms;
                retorno.ValFrete = notaOrigem.ValFrete;
                retorno.ValDesconto = notaOrigem.Valdesconto;
                retorno.IcmsdesoneradoDescontadonota = notaOrigem.IcmsDesonerado ?? 0;
                retorno.ValSeguro = notaOrigem.ValSeguro;
                retorno.ValBaseIpi = notaOrigem.ValBaseIpi;
                retorno.BcOperPropria = notaOrigem.BcOperPropria;
                retorno.BasePisRetido = notaOrigem.ValBasePisSubtributa ?? 0;
                // This line overwrites the PIS base set on the line above with the PIS value.
                retorno.BasePisRetido = notaOrigem.ValPisSubstTributaria;
                // A null COFINS base or value becomes 0.
                retorno.BaseCofinsRetido = notaOrigem.ValBaseCofinsSubtributa ?? 0;
                retorno.ValCofinsRetido = notaOrigem.ValCofinsSubstTributa ?? 0;
                // A reason that is null, zero or negative leaves MotivoDesoneracao unset; a stored
                // 3 is returned as 2.
                if (notaOrigem.MotivoDesoneracao > 0)
                {
                    // The stored reason is shifted down by one, the reverse of the -1 offset used
                    // by the screen.
                    retorno.MotivoDesoneracao = notaOrigem.MotivoDesoneracao - 1;
                }

                // There are three outcomes. Null or a space takes the resale default computed at
                // the start, 'S' gives true, and any other character such as 'N' gives false.
                if (notaOrigem.IcmsdesoneradoDescontadonota == null || notaOrigem.IcmsdesoneradoDescontadonota == ' ')
                {
                    retorno.DescontarValorICMSDesoneradoNota = checkIcmsDesonerado;
                }
                else if (notaOrigem.IcmsdesoneradoDescontadonota == 'S')
                {
                    retorno.DescontarValorICMSDesoneradoNota = true;
                }
                else
                {
                    retorno.DescontarValorICMSDesoneradoNota = false;
                }
                // The date is formatted as dd/MM/yyyy and the total with 2 decimals. The number
                // and series come from the request, not from the invoice.
                retorno.ObservacaoNota = $@"Nota de Entrada: {model.NumeroNotaFiscal}-{model.SerieNota} Data Docto: {notaOrigem.DtaDocumento.ToString("dd/MM/yyyy")} Valor: {notaOrigem.TotNotaFiscal:N2}" + Environment.NewLine;
                retorno.ValorFcpST = notaOrigem.ValFcpSt ?? 0;
            }
            // This check runs after both branches, so sub-type "D" also gets the rate whenever
            // ValIcmsCombPobreza is above zero; null counts as 0.
            if ((notaOrigem.ValIcmsCombPobreza ?? 0) > 0)
            {
                retorno.AliqIcmsCombPobre = notaOrigem.AliqIcmsCombPobre;
            }
            return retorno;
        }
    }
}
