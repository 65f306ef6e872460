/*
 * Confirms the receipt of vehicles on an incoming supplier invoice. It loads the dealership
 * parameters and operation, runs the receipt validations and the ICMS base check on the first
 * vehicle. It then writes the transaction only when invoice number and series are given and not
 * already used for that supplier. Afterwards it may flag the received NF-e XML as imported and
 * sets whether the confirm-NF-e button is enabled. A missing supplier, a duplicate invoice or a
 * check that needs the user's answer stops the flow by throwing BeltaroException.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo
    {
        public AtualizaTransacaoResult ConfirmarRecebimentoveiculos(ConfirmarRecebimentoveiculosRequest request)
        {
            // Start values of the two ICMS flags. AtualizarContatoCancelamentoIndevido may change
            // both by ref before they reach AtualizaTransacaoRecebimentoVeiculos.
            var valBaseIcms = 'N';
            char? indIcmsOperacaoPropria = null;
            
            var result = new AtualizaTransacaoResult();
            
            // Must run first: it may fill request.InfoOperacao, which the next three calls read.
            ValidarParametrosIniciais(request, out VeiParametroGeralModel parametrosRevenda, out GerRevendaCompleto marcaRevenda);

            ValidarProcessoRecebimentoVeiculos(request, request.InfoOperacao, parametrosRevenda);
            // Only the first vehicle of the note goes through the ICMS base check. It may replace
            // that vehicle's tax codes or throw a question to the user before anything is written
            // here.
            BuscaBaseICMS(request, request.InformacoesNotaEVeiculos.VeiculosNota[0], request.InfoOperacao, parametrosRevenda);

            AtualizarContatoCancelamentoIndevido(request, ref indIcmsOperacaoPropria, ref valBaseIcms);

            if (request.InformacoesNotaEVeiculos.Fornecedor.HasValue == false)
            {
                throw new ExceptionManager.BeltaroException("Necessário informar fornecedor.");
            }
            //Informações da Nota fiscal e Serie Fiscal

            if (request.InformacoesNotaEVeiculos.NotaFiscal.HasValue && request.InformacoesNotaEVeiculos.SerieNotafiscal != null)
            {
                if (request.InformacoesNotaEVeiculos.Fornecedor.HasValue)
                {
                    if (new MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo().ExisteNFMesmaNumeracaoSerieFornecedor(request.InformacoesNotaEVeiculos.NotaFiscal.GetValueOrDefault(), request.InformacoesNotaEVeiculos.SerieNotafiscal, request.InformacoesNotaEVeiculos.Fornecedor.GetValueOrDefault()))
                    {
                        throw new ExceptionManager.BeltaroException("Informações da Nota fiscal e Serie Fiscal já existentes para o Fornecedor.");
                    }
                    else
                    {
                        // The only place in this method where the receipt is written. Without both
                        // invoice number and series, result stays the new AtualizaTransacaoResult
                        // created above.
                        result = AtualizaTransacaoRecebimentoVeiculos(request, request.InfoOperacao, marcaRevenda, parametrosRevenda, ref indIcmsOperacaoPropria, ref valBaseIcms, request.Cancelar);
                    }
                }
            }

            // With ImprimeNF false and an access key present, the received NF-e XML of that key is
            // flagged as imported.
            if (result.ImprimeNF == false && string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ChaveAcesso) == false)
                new MelveLin.Faturamento.Modulo.FatXmlNfeRecebidoModulo(request.Empresa, request.Revenda).SetImportadoNotaFiscal(request.InformacoesNotaEVeiculos.ChaveAcesso);

            HabilitaBotaoConfirmarNfe(result, request.Usuario);
            GeraImpressaoFichaIndividualETermoDeResponsabilidade(marcaRevenda, request.InfoOperacao, request.Cancelar, request.GerarFichaIndividualVeic);

            return result;
        }

        private void GeraImpressaoFichaIndividualETermoDeResponsabilidade(GerRevendaCompleto marcaRevenda, OperacaoRecebimentoVeiculoModel infoOperacao, char cancelar, bool GerarFichaIndividualVeic)
        {
            
        }

        private void HabilitaBotaoConfirmarNfe(AtualizaTransacaoResult infoTransacao, int usuario)
        {
            // The button is enabled only when no NF is printed and the transaction concluded, and
            // then only if the user has permission for function 427.
            if (infoTransacao.ImprimeNF == false && infoTransacao.TransConcluida)
                infoTransacao.HabilitaBotaoConfirmaNfe = new MelveLin.Geral.FuncoesGerais().PermissaoFuncao(usuario, 427);
            else
                infoTransacao.HabilitaBotaoConfirmaNfe = false;
        }

        private void ValidarParametrosIniciais(ConfirmarRecebimentoveiculosRequest request, out VeiParametroGeralModel parametrosRevenda, out GerRevendaCompleto marcaRevenda)
        {
            parametrosRevenda = new MelveLin.Veiculo.Modulo.VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);

            // The operation is looked up only when transaction, CFO code and taxation are all
            // sent; otherwise request.InfoOperacao stays as it came.
            if (request.TransacaoOperacao != null && request.CodigoCfoOperacao != null && request.TributacaoOperacao != null)
            {
                request.InfoOperacao = new MelveLin.Faturamento.Modulo.FatRefCodigoFiscalModulo().RetornaOperacaoRecebimentoVeiculo(request.Empresa, request.Revenda,
                                                                                                                            request.TransacaoOperacao,
                                                                                                                            request.CodigoCfoOperacao.ToInt32OrDefault(),
                                                                                                                            request.TributacaoOperacao.ToInt32OrDefault());
            }

            marcaRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo().ObterGerRevenda(request.Empresa, request.Revenda);

            var caixaUsuarioRevenda = new MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo().BuscaCaixaUsuarioRevenda(request.Empresa, request.Revenda, request.Usuario);

            // Error 2066 is raised for a user with no cash box linked in this company and
            // dealership.
            if (caixaUsuarioRevenda == null)
            {
                throw new ExceptionManager.BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].");
            }

        }
    }
}
