/*
 * Prepares, validates and records third-party service requisitions for a workshop order.
 * ConsultaRequisicaoTerceiro fills the screen result from the request and the service
 * registration. It uses ValidaFornecedor to name the supplier and decide whether an approver field
 * shows, and applies a markup to derive the sale value from a cost. RequisitarTerceiro validates
 * the data, then calls ValidaStore, which checks the workshop parameter, validates again and
 * creates the record; it then posts an approval message. Validation failures throw one exception
 * listing every missing field, with code 412.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    using ExceptionManager = MelveLin.ExceptionManager.BeltaroException;
    public class RequisicaoTerceiroModulo
    {
        /// <summary>
        /// A missing Fornecedor is looked up as 0. If no client record is found, NomeFornecedor
        /// stays unset and visibility comes only from SolicitacaoObrigatoria.
        /// </summary>
        public ValidaFornecedorResult ValidaFornecedor(ValidaFornecedorRequest request)
        {
            var result = new ValidaFornecedorResult();

            var fatClienteModulo = new FatClienteModulo();
            var estruraCliente = fatClienteModulo.ObterRegistroCliente(request.Fornecedor.GetValueOrDefault(0));
            if (estruraCliente != null)
            {
                result.NomeFornecedor = estruraCliente.Nome;
                // The approver is hidden only when the supplier's auto-approve flag is exactly
                // 'S'; for example, a flag of 'N' makes it visible.
                result.UsuarioAprovadorVisible = (estruraCliente.AprovaAutoServter == 'S') == false;
            }

            // Even an auto-approving supplier needs an approver when the service makes the request
            // mandatory.
            if (result.UsuarioAprovadorVisible == false)
            {
                result.UsuarioAprovadorVisible = new OfiServicoModulo().SolicitacaoObrigatoria(request.Empresa, request.Servico);
            }

            return result;
        }

        public ConsultaRequisicaoTerceiroResult ConsultaRequisicaoTerceiro(TelaRequisicaoServicoTerceiroRequest request)
        {
            var result = new ConsultaRequisicaoTerceiroResult(request);

            var OfiRequisicaoServicoTerceirosModulo = new OfiRequisicaoServicoTerceirosModulo(null);
            var funcoesGerais = new FuncoesGerais();

            // These defaults open every field; the later steps narrow them by permission or
            // supplier.
            result.ValorServicoEnabled = true;
            result.FornecedorEnabled = true;
            result.UsuarioAprovadorVisible = true;
            result.ValorCustoServicoEnabled = true;

            result.NroOs = request.NroOs;
            result.ServicoText = CNPUtils.Copy(OfiRequisicaoServicoTerceirosModulo.RemoveZerosAEsquerda(request.ServicoSolicitado), 0, 50);
            result.ValorServico = request.Valor;

            // Nullable Equals(0m) is false for a null value, so an empty value is editable only
            // with permission 866, while an explicit zero is always editable.
            result.ValorServicoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 866) || result.ValorServico.Equals(0m);
            result.UsuarioSolicitante = request.UsuarioSolicitante;
            // A missing requesting user is passed as -1.
            result.UsuarioSolicitanteNome = new GerUsuarioModulo().ObterNomeUsuario(request.UsuarioSolicitante.GetValueOrDefault(-1));

            var ofiserv = new OfiServicoModulo().ObterOfiServico(new OfiServicoBaseModel { Empresa = request.Empresa, Servico = request.Servico });
            // Only a service with a registered third-party supplier overrides the default visible
            // approver field with ValidaFornecedor's answer.
            if (ofiserv != null && ofiserv.FornecedorServterc.GetValueOrDefault(0) > 0)
            {
                result.Fornecedor = ofiserv.FornecedorServterc.GetValueOrDefault(0);
                var validaFornecedor = ValidaFornecedor(new ValidaFornecedorRequest() { Empresa = request.Empresa, Servico = request.Servico, Fornecedor = result.Fornecedor });
                result.NomeFornecedor = validaFornecedor.NomeFornecedor;
                result.UsuarioAprovadorVisible = validaFornecedor.UsuarioAprovadorVisible;

                // Fornecedor was just assigned, so this test always passes here and editing the
                // supplier depends only on permission 867.
                if (result.Fornecedor.HasValue)
                    result.FornecedorEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 867);
            }

            if (ofiserv != null && ofiserv.FornecedorServterc.GetValueOrDefault(0) > 0)
            {
                // The displayed cost comes from ValorCustoServico, while the markup below is
                // computed from ValorCustoServterc.
                result.ValorCustoServico = ofiserv.ValorCustoServico.GetValueOrDefault(0);
                result.ValorCustoServicoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 868);

                var valorMarkup = OfiRequisicaoServicoTerceirosModulo.ValorMarkup(ofiserv.ValorCustoServterc.GetValueOrDefault(0), (decimal)OfiRequisicaoServicoTerceirosModulo.PerMarkup(request.Empresa, request.Revenda).GetValueOrDefault(0)) + ofiserv.ValorCustoServterc.GetValueOrDefault(0);

                // The derived price only raises the value. If ValorMarkup returns 20 for a cost of
                // 100, valorMarkup is 120: a request value of 110 becomes 120, while 150 stays
                // 150. A null request value makes the comparison false, so it stays null.
                if (valorMarkup > 0 && valorMarkup > request.Valor)
                    result.ValorServico = valorMarkup;
            }
            else
            {
                // Without a registered supplier, the typed value is treated as the cost and the
                // sale value becomes cost plus markup.
                var valorMarkup = OfiRequisicaoServicoTerceirosModulo.ValorMarkup(request.Valor.GetValueOrDefault(0), (decimal)OfiRequisicaoServicoTerceirosModulo.PerMarkup(request.Empresa, request.Revenda).GetValueOrDefault(0)) + request.Valor.GetValueOrDefault(0);

                // With a zero value and no markup, the sum is 0, so cost and value are left as
                // they were.
                if (valorMarkup > 0)
                {
                    result.ValorCustoServico = request.Valor;
                    result.ValorServico = valorMarkup;
                }
            }

            return result;
        }

        /// <summary>
        /// Validation runs here and again inside ValidaStore, so a failure throws before any record
        /// or message exists. The returned object is the same instance, with Requisicao set.
        /// </summary>
        public ConsultaRequisicaoTerceiroResult RequisitarTerceiro(ConsultaRequisicaoTerceiroResult info)
        {
            ValidaDadosRequisicao(info);
            int requisicao = ValidaStore(info);

            var titulo = $"Requisição de Serviço de Terceiros [{requisicao}] Pendente";
            // Apart from the observation, the labelled lines carry no values.
            var msg = $"Usuário {new GerUsuarioModulo().RetornaLogin(info.Usuario)} solicitou aprovação da requisição [{requisicao}]." + Environment.NewLine + Environment.NewLine +
                      "Empresa: " + Environment.NewLine +
                      "Revenda:  " + Environment.NewLine +
                      "Requisição: " + Environment.NewLine +
                      "Número O.S.:  " + Environment.NewLine +
                      "Serviço:  " + Environment.NewLine +
                      "Observação: " + info.ObervacaoSolicitante;

            // The message is posted even when the requisition was auto-approved.
            new GerMensagemModulo().PostGerMensagem(new DTO.Models.Geral.GerMensagemModel()
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = info.Usuario,
                UsuarioDestino = (info.UsuarioAprovador ?? -1) < 0 ? 0 : (info.UsuarioAprovador ?? -1),
                Assunto = titulo,
                Mensagem = msg,
                Situacao = 'N'
            });

            info.Requisicao = requisicao;
            return info;
        }

        /// <summary>
        /// Validation collects one line per missing field so the user sees all problems at once.
        /// Only when nothing is missing are value and cost passed to ValidaValorMarkup.
        /// </summary>
        public void ValidaDadosRequisicao(ConsultaRequisicaoTerceiroResult info)
        {
            var estruraCliente = new FatClienteModulo().ObterRegistroCliente(info.Fornecedor.GetValueOrDefault(0));

            string caixa = string.Empty;
            if (info.Fornecedor.GetValueOrDefault(0) <= 0)
                caixa += "Fornecedor não informado" + Environment.NewLine;

            if (info.NroOs.GetValueOrDefault(0) <= 0)
                caixa += "Número da O.S. não informado" + Environment.NewLine;

            if (info.NroLancamento.GetValueOrDefault(0) <= 0)
                caixa += "Número do Lançamento não informado" + Environment.NewLine;

            if (string.IsNullOrEmpty(info.ServicoSolicitado))
                caixa += "Serviço não informado" + Environment.NewLine;

            if (info.Valor.GetValueOrDefault(0) <= 0)
                caixa += "Valor não informado" + Environment.NewLine;

            if (info.ValorCustoServico.GetValueOrDefault(0) <= 0)
                caixa += "Valor de custo não informado" + Environment.NewLine;

            // The -2 default makes null fail, while 0 counts as a valid user.
            if (info.UsuarioSolicitante.GetValueOrDefault(-2) < 0)
                caixa += "Usuário Solicitante não informado" + Environment.NewLine;

            if (info.UsuarioAprovador.GetValueOrDefault(-2) < 0)
            {
                // A supplier that is not found gives null, which differs from 'S', so the approver
                // is demanded. This mirrors the rule CreateRequisicao uses to choose pending
                // status.
                if (estruraCliente?.AprovaAutoServter.GetValueOrDefault('N') != 'S' || new OfiServicoModulo().SolicitacaoObrigatoria(info.Empresa, info.Servico))
                    caixa += "Usuário Aprovador não informado" + Environment.NewLine;
            }

            if (string.IsNullOrEmpty(caixa))
            {
                new OfiRequisicaoServicoTerceirosModulo(null).ValidaValorMarkup(info.Empresa, info.Revenda, info.Valor.GetValueOrDefault(0), info.ValorCustoServico.GetValueOrDefault(0));
                return;
            }

            // HTTP-style code 412 marks the failure as a precondition error.
            throw new ExceptionManager(caixa, null, 412);
        }

        public int ValidaStore(ConsultaRequisicaoTerceiroResult info)
        {
            // The revenue-level parameter is checked before validation, so a disabled store fails
            // with this message even when fields are missing.
            if (!new OfiRequisicaoServicoTerceirosModulo(null).UsaRequisicaoServicoTerceiro(info.Empresa, info.Revenda))
                throw new ExceptionManager("Serviço não habilitado nos parâmetros de oficina!", null, 412);

            ValidaDadosRequisicao(info);
            return CreateRequisicao(info);
        }

        public int CreateRequisicao(ConsultaRequisicaoTerceiroResult info)
        {
            var fatClienteModulo = new FatClienteModulo();
            var estruraCliente = fatClienteModulo.ObterRegistroCliente(info.Fornecedor.GetValueOrDefault(0));
            // Reads the AprovaAutoServter flag used in validation; a supplier without that flag
            // set starts as pending ('P'). The client record is
            // dereferenced without a null check, so this relies on validation having found a
            // supplier.
            char situacao = estruraCliente.AprovaAutoServter.GetValueOrDefault('N') == 'S' ? 'A' : 'P';

            // An auto-approving supplier is still made pending when the service requires a
            // request. This matches the approver rule in ValidaDadosRequisicao.
            if (situacao == 'A')
                situacao = new OfiServicoModulo().SolicitacaoObrigatoria(info.Empresa, info.Servico) ? 'P' : 'A';

            // NroRequisicaoServ is 0 in the model, and the method returns the number from
            // CriaRegistroOfiRequisicaoServterc. The approver is stored only for pending
            // requisitions; auto-approved ones get the automatic-approval note instead.
            var ofiRequisicaoServtercModel = new OfiRequisicaoServtercModel
            {
                Empresa = info.Empresa,
                Revenda = info.Revenda,
                NroRequisicaoServ = 0,
                Fornecedor = info.Fornecedor.GetValueOrDefault(0),
                NroOs = info.NroOs.GetValueOrDefault(0),
                NroLancamento = info.NroLancamento.GetValueOrDefault(0),
                ServicoSolicitado = info.ServicoSolicitado,
                Valor = info.Valor.GetValueOrDefault(0),
                Situacao = situacao,
                UsuarioSolicitante = info.UsuarioSolicitante.GetValueOrDefault(0),
                DataSolicitacao = DateTime.Now,
                ObsSolicitante = info.ObervacaoSolicitante,
                ValorCusto = info.ValorCustoServico.GetValueOrDefault(0),
                UsuarioAprovador = situacao != 'A' ? info.UsuarioAprovador.GetValueOrDefault(0) : (int?)null,
                ObsAprovador = situacao == 'A' ? ", Requisição aprovada automaticamente." : ""
            };

            return new OfiRequisicaoServtercModulo().CriaRegistroOfiRequisicaoServterc(ofiRequisicaoServtercModel);
        }
    }
}
