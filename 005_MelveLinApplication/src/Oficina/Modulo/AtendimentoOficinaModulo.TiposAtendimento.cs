/*
 * Handles the lifecycle of workshop service calls: opening one from a service-book booking,
 * cancelling one, changing its customer, and switching its service type between external, internal
 * and warranty. Each operation reads workshop parameters first, rejects bad input with Beltaro
 * exceptions, and then writes to several linked records (CRM contact, attendance, solicitations,
 * service order, payment forms) under one contact key of empresa, revenda and contato. Cancelling
 * and switching type accept an optional caller-owned DbTransaction, so they can run inside a
 * larger unit of work. A few read-only helpers turn enums into option lists for select fields and
 * for the autoshop grid.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Opens a service-book attendance. It first requires the workshop's default contact
        /// settings, a service-book service type and a seller registration for the user. It then
        /// creates the CRM contact and inserts an OfiAtendimento linked to it. The new attendance
        /// is returned after insertion.
        /// </summary>
        public OfiAtendimento AbrirAtendimentoServiceBook(AbrirAtendimentoRequest request)
        {
            var empresa = request.Empresa;
            var revenda = request.Revenda;
            // Single-letter codes. origemAtendimento goes to the contact as its solicitation
            // value, and its first character becomes the attendance Origem. moduloAtendimento is
            // the contact's origin.
            var origemAtendimento = "O";
            var moduloAtendimento = "A";

            // These defaults supply the form, type and subtype of the new contact. They come from
            // the workshop parameters for this empresa and revenda, not from the request.
            var padroesAtendimento = ofiParametroModulo.ObterPadroesNovoContatoOficina(empresa, revenda);

            // Only FormaContato, TipoContato and SubTipoContato are required here. OrigemTrafego
            // is copied below whatever its value.
            if (padroesAtendimento == null
                || padroesAtendimento.FormaContato == null
                || padroesAtendimento.TipoContato == null
                || padroesAtendimento.SubTipoContato == null)
                throw new BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Origem de Tráfego, Tipo de Tráfego e Subtipo de Tráfego) na manutenção de parâmetros de Oficina.");

            // Overwrites any DadosContato the caller sent. The contact built below reads its type,
            // subtype and method from this object, so the parameter defaults always win.
            request.DadosContato = new CacDadosContatoModel()
            {
                FormaContato = padroesAtendimento.FormaContato,
                TipoContato = padroesAtendimento.TipoContato,
                SubTipoContato = padroesAtendimento.SubTipoContato,
                OrigemTrafego = padroesAtendimento.OrigemTrafego
            };

            if (request.TipoServicoSB == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Preencha o campo (Tipo de Serviço Service Book) na manutenção de parâmetros da Drabetix.");
            }

            // The seller code found for the logged-in user goes into the attendance Vendedor
            // field. A user with no seller record stops the flow with error 2031 before anything
            // is written.
            var vendedorAgendado = fatVendedorModulo.ObterVendedor(request.Empresa, request.Revenda, request.Usuario);

            if (!vendedorAgendado.HasValue)
            {
                throw new BeltaroException($"[Erro 2031] Usuário [{request.Usuario}] não está cadastrado como Vendedor na empresa [{request.Empresa}] e revenda [{request.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.");
            }

            // The transaction type of the new contact is the default for the empresa and revenda.
            var transacao = RetornarTransacaoPadraoAtendimento(request.Empresa, request.Revenda);

            // VendedorDepartamento and the DadosContato ids are read with .Value, so a null
            // department in the request throws InvalidOperationException at this point. That
            // happens after the parameter checks and before any insert.
            var contato = cacContatoModulo.NovoContato(
                origem: moduloAtendimento,
                assunto: request.DescSolicitacao,
                tipoOrigem: "P",
                solicitacao: origemAtendimento,
                departamento: request.VendedorDepartamento.Value,
                tipo: request.DadosContato.TipoContato.Value,
                subTipo: request.DadosContato.SubTipoContato.Value,
                usuario: request.Usuario,
                usuarioAbertura: request.Usuario,
                cliente: request.Cliente,
                metodoContato: request.DadosContato.FormaContato.Value,
                origemTrafego: request.DadosContato.OrigemTrafego,
                empresa: empresa,
                revenda: revenda,
                transacao: transacao
            );

            // Initial price policy for the attendance, read straight from OFI_PARAMETRO.
            var politicaPadrao = DbContext.ObterScalar<int>("select POLITICA_PADRAO from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda });

            // Built as an external-service attendance, with SERVICO_EXTERNO 'S' and the other two
            // flags 'N'. The request customer fills all four billing and invoice customer fields.
            // Situacao starts at 0.
            var atendimento = new OfiAtendimento()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = contato,
                Origem = origemAtendimento[0], // Fluxo Service Book
                Situacao = 0,
                Usuario = request.Usuario,
                VendedorAgendado = request.VendedorAgendado,
                BrirazoSolicitacao = 1, // Primeira solicitação
                PoliticaPreco = politicaPadrao,
                Departamento = request.VendedorDepartamento,
                ClienteEmissaoNf = request.Cliente,
                ClienteEmissaoNfS = request.Cliente,
                ClienteFaturamento = request.Cliente,
                ClienteFaturamentoS = request.Cliente,
                // Dados do Veículo
                Modelo = request.Modelo,
                Placa = request.Placa,
                Chassi = request.Chassi,
                AnoFabricacao = request.AnoFabricacao,
                Vendedor = vendedorAgendado,
                DtaAgendamento = request.DtaAgendamento,
                Kilometragem = request.Kilometragem,
                ServicoExterno = "S",
                ServicoInterno = "N",
                ServicoGarantia = "N",
                Observacao = request.Observacao,
                IdAgendamentoSB = request.IdAgendamentoSB
            };

            // The attendance insert is the last write, so a failure in any earlier check leaves no
            // attendance. The contact created above, however, already exists by then.
            ofiAtendimentoModulo.InserirOfiAtendimento(atendimento);

            return atendimento;
        }

        /// <summary>
        /// Cancels an attendance and everything tied to it. If the caller passes a transaction,
        /// this method neither commits nor rolls back; that is left to the caller. Without one, it
        /// opens its own and commits only if every step succeeds.
        /// </summary>
        public void CancelarAtendimento(CancelarAtendimentoRequest request, DbTransaction transaction = null)
        {
            var transacaoExterna = transaction != null;

            // Status checks run before any transaction is opened. A missing, front-of-cash,
            // already cancelled or finished attendance is rejected without touching the database.
            var situacaoAtendimento = ofiAtendimentoModulo.ObterSituacaoDoAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);

            if (situacaoAtendimento == null)
                throw new BeltaroParametrosRequestInvalidos("Atendimento não encontrado.");

            if (situacaoAtendimento == (int)OfiSituacaoAtendimentoEnum.FRENTE_DE_CAIXA)
                throw new BeltaroParametrosRequestInvalidos("Atendimento não pode ser cancelado, pois está com a situação 'Frente de Caixa'.");

            if (situacaoAtendimento == (int)OfiSituacaoAtendimentoEnum.CANCELADO)
                throw new BeltaroParametrosRequestInvalidos("Atendimento já cancelado.");
            
            if (situacaoAtendimento == (int)OfiSituacaoAtendimentoEnum.FINALIZADO)
                throw new BeltaroParametrosRequestInvalidos("Atendimento encerrado. Não pode ser cancelado.");

            if (!transacaoExterna)
                transaction = DbContext.BeginTrasaction();

            try
            {
                // An OS number above zero means a service order exists. It is marked NAO_REALIZADO
                // before the attendance itself is cancelled.
                var nroOs = ofiAtendimentoModulo.BuscaNroOSAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);

                if (nroOs > 0)
                {
                    ofiOrdemServicoModulo.AtualizaSituacaoOrdemServico(
                        request.Empresa,
                        request.Revenda,
                        (int)nroOs,
                        ((int)TipoSituacaoOsEnum.NAO_REALIZADO),
                        transaction
                    );
                }

                var manipulaOrcamentoModulo = new ManipulaOrcamentoModulo();

                // An open budget for the contact (number above zero) is cancelled through the
                // autoshop budget flow, with Usuario fixed at 0.
                var nroOrcamentoSolicitacao = manipulaOrcamentoModulo.BuscaNroOrcamentoSolicitacao(request.Empresa, request.Revenda, request.Contato);

                if (nroOrcamentoSolicitacao > 0)
                {
                    var aberturaOSModulo = new AberturaOSModulo(DbContext);
                    aberturaOSModulo.CancelarOrcamentoAutoshop(new CancelaOrcamentoModel()
                    {
                        Empresa = request.Empresa,
                        Contato = request.Contato,
                        Revenda = request.Revenda,
                        Usuario = 0
                    }, transaction);
                }

                // Cancellation cascades in this order: solicitations, then the attendance, then
                // the CRM contact, all inside the same transaction.
                ofiSolicitacaoModulo.AtualizaSituacaoSolicitacao(
                    request.Empresa, request.Revenda, request.Contato, (int)TipoSituacaoSolicitacaoEnum.CANCELADO, null, transaction);

                ofiAtendimentoModulo.CancelarAtendimento(
                    request.Empresa, request.Revenda, request.Contato, transaction);

                cacContatoModulo.CancelarContato(
                    request.Empresa, request.Revenda, request.Contato, transaction);

                if (!transacaoExterna)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Rolls back only the transaction this method opened. A caller-supplied one is
                // left for the caller to roll back. The exception is always rethrown.
                if (!transacaoExterna)
                    DbContext.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Changes the customer of an attendance and then brings the dependent data in line with
        /// it: the transaction type, the owner record and the invoice customer.
        /// </summary>
        public void AlterarClienteAtendimento(AlterarClienteAtendimentoRequest request)
        {
            // The LGPD check on the new customer runs first, for the function key
            // LIBERA_ATENDOFICINA.
            fatClienteModulo.VerificaClienteLGPD(request.Empresa, request.Revenda, request.Cliente, "LIBERA_ATENDOFICINA");
            int? nroOs = ordemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato);
            bool possuiOrdemServico = nroOs != null;
            int FuncaoManutencao = 227;
            // Function 227 is only demanded when the attendance already has a service order.
            // Without an OS any user may change the customer.
            if (possuiOrdemServico && !funcoesGerais.PermissaoFuncao(request.Usuario, FuncaoManutencao)) throw new BeltaroParametrosRequestInvalidos($"Usuário não possui permissão para esta função.\r\nFunção [{FuncaoManutencao}].");

            var clienteId = request.Cliente;

            // A customer id of 0 stands for "unidentified". It is replaced by the unidentified
            // customer configured in the parameters, and an exception is thrown when none is
            // configured.
            if (clienteId == 0)
            {
                var clienteNaoIdentificado = cacParametroModulo.ObterClienteNaoIdentificado(request.Empresa, request.Revenda);
                if (clienteNaoIdentificado != null)
                {
                    clienteId = clienteNaoIdentificado.Value;
                }
                else
                {
                    throw new BeltaroException($"Cliente não identificado não cadastrado nos parâmetros de oficina!");
                }
            }

            // When the contact already holds this customer, nothing is written. Without a chassis
            // the request is rejected; with a chassis it returns silently.
            if (cacContatoModulo.DadosContato(request.Empresa, request.Revenda, request.Contato).Cliente == clienteId)
            {
                if (string.IsNullOrEmpty(request.Chassi))
                    throw new BeltaroParametrosRequestInvalidos($"Cliente já definido para o atendimento!");
                else
                    return;
            }

            // The contact and the attendance are updated to the same customer id, one after the
            // other.
            cacContatoModulo.AtualizaClienteContato(request.Empresa, request.Revenda, request.Contato, clienteId);
            ofiAtendimentoModulo.AtualizaClienteAtendimento(request.Empresa, request.Revenda, request.Contato, clienteId);
            string tipoTransacaoCliente = new FatClienteModulo(DbContext).ObterTipoTransacaoOficina(clienteId);
            var fatTipoTransacaoModulo = new MelveLin.Faturamento.Modulo.FatTipoTransacaoModulo(DbContext);
            // The attendance's external transaction type is replaced only when the customer has a
            // workshop transaction type and that type exists in billing. Otherwise the current
            // value stays.
            if (!string.IsNullOrEmpty(tipoTransacaoCliente) && fatTipoTransacaoModulo.TransacaoCadastrada(tipoTransacaoCliente))
            {
                ofiAtendimentoModulo.AtualizaTipoTransacaoExt(request.Empresa, request.Revenda, request.Contato, tipoTransacaoCliente);
            }

            var moduloFuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            moduloFuncoesGeraisOficina.CriaFichaProprietarioParaAtendimento(request.Empresa, request.Revenda, request.Contato);

            // The invoice customer is reapplied according to the attendance's current service
            // type, which this method does not change.
            var tipoAtendimento = ObterTipoAtendimentoAutoshop(request.Empresa, request.Revenda, request.Contato);
            TrocarClienteNF((TipoAtendimentoAutoshopEnum)tipoAtendimento, request.Empresa, request.Revenda, request.Contato);
        }

        /// <summary>
        /// Reads the service type of one attendance from its three S/N flags. The CASE tests
        /// external first, then internal, then warranty. If several flags were 'S', external would
        /// win over the others, and internal over warranty.
        /// </summary>
        private TipoAtendimentoAutoshopEnum ObterTipoAtendimentoAutoshop(int empresa, int revenda, long contato)
        {
            var sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append($"CASE WHEN OA.SERVICO_EXTERNO = 'S' THEN {((int)TipoAtendimentoAutoshopEnum.Externo)} ");
            sql.Append($"WHEN OA.SERVICO_INTERNO = 'S' THEN {((int)TipoAtendimentoAutoshopEnum.Interno)} ");
            sql.Append($"WHEN OA.SERVICO_GARANTIA ='S' THEN {((int)TipoAtendimentoAutoshopEnum.Garantia)} ");
            sql.Append("END AS TIPO ");
            sql.Append("FROM OFI_ATENDIMENTO OA ");
            sql.Append("WHERE OA.EMPRESA = :empresa AND OA.REVENDA = :revenda AND OA.CONTATO = :contato ");

            return (TipoAtendimentoAutoshopEnum)DbContext.ObterScalar<int>(sql.ToString(), new { empresa, revenda, contato });
        }

        /// <summary>
        /// Verifica se o cliente informado é o mesmo cadastrado como cliente "não identificado" nos parametros da oficina.
        /// </summary>
        public bool ValidarClienteNaoIdentificadoAtendimento(int empresa, int revenda, int cliente)
        {
            var clienteNaoIdentificado = cacParametroModulo.ObterClienteNaoIdentificado(empresa, revenda);
            if (clienteNaoIdentificado != null)
                return clienteNaoIdentificado == cliente;

            return false;
        }

        /// <summary>
        /// Busca o Tipo de atendimento para apresentar na lista do autoshop.
        /// </summary>
        /// <returns>SQLPaginacaoResultado com os Tipo de atendimento.</returns>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterTiposAtendimentoPaginado()
        {
            // Every value of TipoAtendimentoAutoshopEnum becomes a row, with its value as codigo
            // and its description as descricao.
            List<SelRegistroListaFixaModel> tiposAtedimento = EnumExtension.ObterOpcoesSelectDeEnum<TipoAtendimentoAutoshopEnum>()
                 .ConvertAll(x => new SelRegistroListaFixaModel()
                 {
                     codigo = x.Valor,
                     descricao = x.Descricao
                 });

            // All rows are served as one page. Total and current-page counts both equal the list
            // size, and every page index is 1.
            return new SQLPaginacaoResultado<SelRegistroListaFixaModel>()
            {
                TotalRegistros = tiposAtedimento.Count,
                TotalPaginas = 1,
                TotalRegistrosPaginaAtual = tiposAtedimento.Count,
                PrimeiraPagina = 1,
                BrirazoPagina = 1,
                PaginaAtual = 1,
                PaginaAnterior = 1,
                Registros = tiposAtedimento
            };
        }

        /// <summary>
        /// Busca o Tipo de atendimento para montar o Select.
        /// </summary>
        /// <returns>Registros com os Tipos de atendimento.</returns>
        public IEnumerable<ListaSelectModel> ObterTiposAtendimento()
        {
            return EnumExtension.ObterOpcoesSelectDeEnum<TipoAtendimentoAutoshopEnum>();
        }

        private void ValidaParamentrosTipoAtendimento(AlteraTipoAtendimentoRequest request, bool validarNroOs, TipoTransacaoParametroModel parametros, OfiAutoshopTipoServicoModel tipoServivoAutoshop)
        {
            // Function 33 only blocks the user when validarNroOs is true. Callers passing false
            // skip the permission check, though the permission is still queried.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 33) && validarNroOs)
            {
                throw new BeltaroException("Usuário não possui permissão para função <33 - ALTERAR TIPO DO SERVIÇO NA O.S.> ");
            }

            // Each target type needs both its autoshop service-type parameter and its
            // transaction-type parameter. For example, switching to Interno fails if
            // TipoServicoOsInterna or TipoTransacaoInterna is empty. A value outside the three
            // cases passes without checks.
            switch ((TipoAtendimentoAutoshopEnum)request.AtendimentoTipo)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    if (string.IsNullOrEmpty(tipoServivoAutoshop.CodigoServicoAutoshop))
                        throw new BeltaroException("O parâmetro de oficina para Serviço Externo não foi definido.");
                    if (string.IsNullOrEmpty(parametros.TipoTransacaoExterna))
                        throw new BeltaroException("O parâmetro de oficina para transação externa não foi definido.");
                    break;
                case TipoAtendimentoAutoshopEnum.Interno:
                    if (string.IsNullOrEmpty(tipoServivoAutoshop.TipoServicoOsInterna))
                        throw new BeltaroException("O parâmetro de oficina para Serviço Interno não foi definido.");
                    if (string.IsNullOrEmpty(parametros.TipoTransacaoInterna))
                        throw new BeltaroException("O parâmetro de oficina para transação interna não foi definido.");
                    break;
                case TipoAtendimentoAutoshopEnum.Garantia:
                    if (string.IsNullOrEmpty(tipoServivoAutoshop.TipoServicoOsGarantia))
                        throw new BeltaroException("O parâmetro de oficina para Serviço Garantia não foi definido.");
                    if (string.IsNullOrEmpty(parametros.TipoTransacaoGarantia))
                        throw new BeltaroException("O parâmetro de oficina para transação garantia não foi definido.");
                    break;
            }
        }

        private int RetornaPoliticaPreco(AlteraTipoAtendimentoRequest request, string tipoServicoOs)
        {
            var politicaPrecoAtendimento = 0;
            if (moduloFuncoesGeraisOficina.UtilizaPoliticaPrecoPecas(request.Empresa, request.Revenda))
            {
                var polPrecoPorTipo = ofiSolicitacaoModulo.ObterPoliticaPrecoPorTipo(request.Empresa, request.Revenda, request.Contato, tipoServicoOs);
                if (!string.IsNullOrEmpty(polPrecoPorTipo))
                {
                    politicaPrecoAtendimento = polPrecoPorTipo.ToInt();
                }
                else
                {
                    var polPrecoPorUsuario = moduloFuncoesGeraisOficina.ObterPoliticaPrecoPecaPorUsuario(request.Usuario);
                    politicaPrecoAtendimento = polPrecoPorUsuario.ToInt();
                }
            }

            return politicaPrecoAtendimento;
        }

        /// <summary>
        /// Switches an attendance between external, internal and warranty. It validates the
        /// parameters, updates the transaction type and price policy, and reprices every
        /// solicitation. It then rewrites the attendance flags, the contact transaction, the
        /// solicitation service types and the invoice customer. When a service order number is
        /// given, it also changes the OS type.
        /// </summary>
        public bool TrocarTipoAtendimento(AlteraTipoAtendimentoRequest request, DbTransaction transaction = null, bool validarNroOs = true)
        {
            var parametros = ofiParametroModulo.ObterTipoTransacaoParametros(request.Empresa, request.Revenda);
            var tipoServivoAutoshop = ofiParametroModulo.ObterTipoServicoAutoshop(request.Empresa, request.Revenda);

            ValidaParamentrosTipoAtendimento(request, validarNroOs, parametros, tipoServivoAutoshop);

            // For Interno, the autoshop service type is TipoServicoOsInterna and the OS letter is
            // "I". Externo and Garantia map the same way to their own parameter and to "E" or "G".
            // Both strings stay empty for an unknown type.
            string tipoServicoAutoshop = "";
            string tipoServicoOs = "";

            switch ((TipoAtendimentoAutoshopEnum)request.AtendimentoTipo)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    tipoServicoAutoshop = tipoServivoAutoshop.CodigoServicoAutoshop;
                    tipoServicoOs = "E";
                    break;
                case TipoAtendimentoAutoshopEnum.Interno:
                    tipoServicoAutoshop = tipoServivoAutoshop.TipoServicoOsInterna;
                    tipoServicoOs = "I";
                    break;
                case TipoAtendimentoAutoshopEnum.Garantia:
                    tipoServicoAutoshop = tipoServivoAutoshop.TipoServicoOsGarantia;
                    tipoServicoOs = "G";
                    break;
            }

            // Computed once, before any write. The same policy goes to the attendance and to every
            // solicitation.
            var politicaPrecoAtendimento = RetornaPoliticaPreco(request, tipoServicoOs);

            try
            {
                // TrocarPoliticaPrecoAtendimento writes nothing when the policy code is not in
                // OFI_POLITICA_PRECO. In that case the attendance keeps its old policy while the
                // solicitations below still receive the new value.
                TrocarTipoTransacaoAtendimento(request, parametros, transaction);
                TrocarPoliticaPrecoAtendimento(request, politicaPrecoAtendimento, transaction);

                foreach (var modelSolicitacao in ofiSolicitacaoModulo.ObterListaOfiSolicitacao(request.Empresa, request.Revenda, request.Contato))
                {
                    // Solicitations whose current OS service type renders as an empty string are
                    // left untouched.
                    if (string.IsNullOrEmpty(modelSolicitacao.TipoServicoOs.ToString()))
                        continue;

                    string tipoServicoOsAtual = modelSolicitacao.TipoServicoOs.ToString();

                    // With an OS number, payment forms are deleted only for the solicitation's old
                    // service type, in both payment tables. Without one, all payment forms of the
                    // contact are deleted, once for each solicitation.
                    if (request.NroOS != null && request.NroOS > 0)
                    {
                        ofiFormaPagamentoModulo.ExcluirFormaPagamentoPorTipoServico(request.Empresa, request.Revenda, request.Contato, (int)request.NroOS, tipoServicoOsAtual, transaction);
                        ofiFormaPagamentoOsModulo.ExcluirPorTipoServico(request.Empresa, request.Revenda, (int)request.NroOS, tipoServicoOsAtual, transaction);
                    }
                    else
                        ofiFormaPagamentoModulo.ExcluirFormaPagamentoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);

                    // The additional-fee total is recalculated for the old service type letter,
                    // before the solicitation moves to the new one.
                    fatDadoAdicionalModulo.AtualizarTotalTaxaAdicional(request.Empresa, request.Revenda, request.Contato, tipoServicoOsAtual.ToChar(), transaction);

                    var ofiSolicitacaoModelUpdate = modelSolicitacao;
                    ofiSolicitacaoModelUpdate.PoliticaPrecoPeca = politicaPrecoAtendimento;
                    ofiSolicitacaoModelUpdate.TipoServico = tipoServicoAutoshop;
                    // TipoServicoOsAnterior takes the current type before TipoServicoOs is set to
                    // the new letter.
                    ofiSolicitacaoModelUpdate.TipoServicoOsAnterior = modelSolicitacao.TipoServicoOs;
                    ofiSolicitacaoModelUpdate.TipoServicoOs = tipoServicoOs.ToChar();
                    ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(ofiSolicitacaoModelUpdate, transaction);
                    // Service and part values are recalculated after the solicitation is saved
                    // with its new type. The service values also get the policy computed above.
                    AtualizarValorServicoPorSolicitacao(request.Empresa, request.Revenda, request.Contato, modelSolicitacao.NroSolicitacao, tipoServicoAutoshop, transaction, codigoPoliticaPrecoServico: politicaPrecoAtendimento);
                    AtualizarValorPecaPorSolicitacao(request.Empresa, request.Revenda, request.Contato, modelSolicitacao.NroSolicitacao, tipoServicoAutoshop, transaction);
                }

                var sb = new StringBuilder();
                sb.Append("UPDATE OFI_ATENDIMENTO ");

                // Each case sets exactly one of the three flags to 'S' and then applies the
                // matching transaction type to the contact. The same cases also reset the
                // solicitation service types and reapply the invoice customer, inside the same
                // transaction.
                switch ((TipoAtendimentoAutoshopEnum)request.AtendimentoTipo)
                {
                    case TipoAtendimentoAutoshopEnum.Externo:
                        sb.Append("SET SERVICO_EXTERNO = 'S', SERVICO_INTERNO = 'N', SERVICO_GARANTIA = 'N' ");
                        TrocarTipoTransacaoContato(request, parametros.TipoTransacaoExterna, transaction);
                        TrocarTipoServicoOfiSolicitacao(request, transaction);
                        TrocarClienteNF(TipoAtendimentoAutoshopEnum.Externo, request.Empresa, request.Revenda, request.Contato, transaction);
                        break;
                    case TipoAtendimentoAutoshopEnum.Interno:
                        sb.Append("SET SERVICO_EXTERNO = 'N', SERVICO_INTERNO = 'S', SERVICO_GARANTIA = 'N' ");
                        TrocarTipoTransacaoContato(request, parametros.TipoTransacaoInterna, transaction);
                        TrocarTipoServicoOfiSolicitacao(request, transaction);
                        TrocarClienteNF(TipoAtendimentoAutoshopEnum.Interno, request.Empresa, request.Revenda, request.Contato, transaction);
                        break;
                    case TipoAtendimentoAutoshopEnum.Garantia:
                        sb.Append("SET SERVICO_EXTERNO = 'N', SERVICO_INTERNO = 'N', SERVICO_GARANTIA = 'S' ");
                        TrocarTipoTransacaoContato(request, parametros.TipoTransacaoGarantia, transaction);
                        TrocarTipoServicoOfiSolicitacao(request, transaction);
                        TrocarClienteNF(TipoAtendimentoAutoshopEnum.Garantia, request.Empresa, request.Revenda, request.Contato, transaction);
                        break;
                }

                sb.Append("WHERE EMPRESA = :Empresa ");
                sb.Append("AND REVENDA = :Revenda ");
                sb.Append("AND CONTATO = :Contato ");

                // With an OS number, the update runs here and the OS type changes only if the
                // update matched a row. The return statement below executes the same update again
                // and reports whether it matched any row.
                if (request.NroOS != null && request.NroOS > 0)
                {
                    if (DbContext.Execute(sb.ToString(), request, transaction) > 0)
                        TrocarTipoOS(request, parametros, transaction);
                }

                return DbContext.Execute(sb.ToString(), request, transaction) > 0;

            }
            catch (Exception ex)
            {
                // A supplied transaction is rolled back here, even though the caller owns it. The
                // error is rethrown as a BeltaroException carrying the inner message.
                if (transaction != null)
                    transaction.Rollback();
                throw new BeltaroException("Não foi possível alterar o Tipo de Atendimento" + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// True when the policy code exists in OFI_POLITICA_PRECO for the request's empresa and
        /// revenda.
        /// </summary>
        private bool PoliticaPrecoAtendimentoOk(AlteraTipoAtendimentoRequest request, int politicaPrecoAtendimento, DbTransaction transaction = null)
        {
            var sbWhere = new StringBuilder();

            sbWhere.Append(" SELECT POLITICA_PRECO FROM OFI_POLITICA_PRECO ");
            sbWhere.Append(" WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND POLITICA_PRECO = :politicaPrecoAtendimento ");

            var retorno = DbContext.ObterScalar<int?>(sbWhere.ToString(), new { request.Empresa, request.Revenda, politicaPrecoAtendimento }, transaction);

            return retorno != null;
        }

        /// <summary>
        /// Sets the attendance price policy only for a known policy code and returns silently
        /// otherwise. The numeric key values are formatted straight into the SQL text.
        /// </summary>
        private void TrocarPoliticaPrecoAtendimento(AlteraTipoAtendimentoRequest request, int politicaPrecoAtendimento, DbTransaction transaction)
        {

            if (!PoliticaPrecoAtendimentoOk(request, politicaPrecoAtendimento, transaction))
            {
                return;
            }

            var sb = new StringBuilder();
            sb.Append($"UPDATE OFI_ATENDIMENTO SET POLITICA_PRECO = {politicaPrecoAtendimento} ");
            sb.Append($"WHERE EMPRESA = {request.Empresa} AND REVENDA = {request.Revenda} AND CONTATO = {request.Contato} ");

            try
            {
                DbContext.Execute(sb.ToString(), request, transaction);
            }
            catch (Exception ex)
            {
                Exception exc = new Exception("Não foi possivel atualizar a politica de preco do atendimento", ex);

                // Failures roll back a supplied transaction and rethrow wrapped in an Exception.
                // The calling TrocarTipoAtendimento then wraps the error again.
                if (transaction != null)
                    transaction.Rollback();

                throw exc;
            }

        }

        /// <summary>
        /// Keeps only the transaction-type column of the target type, filled from the parameters,
        /// and nulls the other two. For example, Garantia sets TIPO_TRANSACAO_GAR and clears EXT
        /// and INT.
        /// </summary>
        private void TrocarTipoTransacaoAtendimento(AlteraTipoAtendimentoRequest request, TipoTransacaoParametroModel parametros, DbTransaction transaction)
        {
            var sb = new StringBuilder();
            string tipoTransacao = null;
            sb.Append("UPDATE OFI_ATENDIMENTO ");
            switch ((TipoAtendimentoAutoshopEnum)request.AtendimentoTipo)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    sb.Append("SET TIPO_TRANSACAO_EXT = :TipoTransacao, TIPO_TRANSACAO_INT = null, TIPO_TRANSACAO_GAR = null ");
                    tipoTransacao = parametros.TipoTransacaoExterna;
                    break;
                case TipoAtendimentoAutoshopEnum.Interno:
                    sb.Append("SET TIPO_TRANSACAO_EXT = null, TIPO_TRANSACAO_INT = :TipoTransacao, TIPO_TRANSACAO_GAR = null ");
                    tipoTransacao = parametros.TipoTransacaoInterna;
                    break;
                case TipoAtendimentoAutoshopEnum.Garantia:
                    sb.Append("SET TIPO_TRANSACAO_EXT = null, TIPO_TRANSACAO_INT = null, TIPO_TRANSACAO_GAR = :TipoTransacao ");
                    tipoTransacao = parametros.TipoTransacaoGarantia;
                    break;
            }

            sb.Append("WHERE EMPRESA = :Empresa ");
            sb.Append("  AND REVENDA = :Revenda ");
            sb.Append("  AND CONTATO = :Contato ");

            try
            {
                DbContext.Execute(sb.ToString(), new { request.Empresa, request.Revenda, request.Contato, TipoTransacao = tipoTransacao }, transaction);
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possivel atualizar {TrocarTipoOS}", ex);
            }
        }

        /// <summary>
        /// Valores possíveis que serão disponibilizados no select de Status de Franquia
        /// </summary>
        /// <returns>Retorna uma lista de valores</returns>
        public List<SelRegistroListaFixaModel> ObterListaOfiSituacoesFranquia()
        {
            // A first entry with codigo -1 and an empty description gives the select a blank
            // choice ahead of the franchise situations.
            List<SelRegistroListaFixaModel> lstRetorno =
                new List<SelRegistroListaFixaModel>()
                {
                    new SelRegistroListaFixaModel() { codigo = -1, descricao = "" }
                };

            lstRetorno.AddRange(
                EnumExtension.ObterOpcoesSelectDeEnum<OfiSituacaoFranquiaEnum>()
                    .ConvertAll(x => new SelRegistroListaFixaModel()
                    {
                        codigo = x.Valor,
                        descricao = x.Descricao
                    })
                );
            return lstRetorno;
        }
    }
}
