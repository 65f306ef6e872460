using MelveLin.CRM.Modulo;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;

namespace MelveLin.Mobile.Modulo
{
    /// <summary>
    /// Valuation of a workshop service order (the former ValorizacaoOs library): loading the
    /// order, its payment forms, closing it and the vehicle entry note. Every call answers with
    /// the shared status block: Erro above 0 and the messages when it fails.
    /// </summary>
    public class ValorizacaoOsDLLModulo : BaseModulo
    {
        public ValorizacaoOsDLLModulo() : this(null)
        {
        }

        public ValorizacaoOsDLLModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Issues the vehicle entry note of the order through the workshop's own routine, in the
        /// mode the workshop settings give for the order's customer ("R" a real invoice, any other
        /// a free-description document).
        /// </summary>
        public GeraNotaEntradaVeiculoResponse GeraNotaEntradaVeiculo(GeraNotaEntradaVeiculoRequest request)
        {
            var response = new GeraNotaEntradaVeiculoResponse();

            try
            {
                ObterFilial(request.Filial, out int empresa, out int revenda);
                long contato = ObterContatoOs(empresa, revenda, request.CodigoOs);

                int? cliente = new CacContatoModulo(DbContext).ObterCliente(empresa, revenda, contato);
                if (cliente == null)
                {
                    throw new BeltaroException($"Cliente do contato {contato} não encontrado.");
                }

                var fatClienteModulo = new FatClienteModulo(DbContext);
                bool pessoaJuridica = fatClienteModulo.ObterTipoPessoa(cliente.Value) == TipoPessoaEnum.Juridica;
                bool foraEstado = fatClienteModulo.ObterUf(cliente.Value) != GerRevendaModulo.GetUF(empresa, revenda);

                var config = new OfiParametroModulo(DbContext).ObterImpressaoNFVeiculosOS(empresa, revenda, true, pessoaJuridica, foraEstado);
                string geraNFVeiculoOS = config?.ImpressaoNFVeiculosOSBD == "R" ? "R" : "S";

                new OfiOrdemServicoModulo(DbContext).GeraNotaEntradaVeiculo(empresa, revenda, contato, "E", geraNFVeiculoOS, (double)request.ValorVeiculo, request.Usuario);

                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// CodigoFilial is "empresa.revenda", as the callers build it.
        /// </summary>
        private static void ObterFilial(FilialRequest filial, out int empresa, out int revenda)
        {
            var partes = (filial?.CodigoFilial ?? string.Empty).Split('.');

            if (partes.Length != 2 || !int.TryParse(partes[0], out empresa) || !int.TryParse(partes[1], out revenda))
            {
                throw new BeltaroException($"Filial inválida: [{filial?.CodigoFilial}].");
            }
        }

        private long ObterContatoOs(int empresa, int revenda, string codigoOs)
        {
            if (!int.TryParse(codigoOs, out int nroOs))
            {
                throw new BeltaroException($"Ordem de serviço inválida: [{codigoOs}].");
            }

            long contato = new OfiOrdemServicoModulo(DbContext).ObterContato(empresa, revenda, nroOs);
            if (contato <= 0)
            {
                throw new BeltaroException(string.Format("[Erro 2572] Ordem de serviço [{0}] não cadastrada.", nroOs));
            }

            return contato;
        }

        private static RespostaResponse RespostaSucesso()
        {
            return new RespostaResponse { Erro = 0, Mensagens = new List<object>() };
        }

        private static RespostaResponse RespostaErro(Exception ex)
        {
            return new RespostaResponse { Erro = 1, Mensagens = new List<object> { ex.Message } };
        }
    }
}
