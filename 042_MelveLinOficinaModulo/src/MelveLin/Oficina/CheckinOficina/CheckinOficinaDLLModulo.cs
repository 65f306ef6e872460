using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Oficina.CheckinOficina
{
    /// <summary>
    /// Check-in da oficina usado pelo aplicativo (antes biblioteca "DLL" do produto): grava o checkin
    /// VW com a sua agenda e atende as consultas do aplicativo sobre os métodos de checkin.
    /// </summary>
    public class CheckinOficinaDLLModulo : BaseModulo
    {
        private readonly CheckinOficinaMetodosModulo checkinOficinaMetodosModulo;

        public CheckinOficinaDLLModulo() : this(null) { }
        public CheckinOficinaDLLModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            checkinOficinaMetodosModulo = new CheckinOficinaMetodosModulo(DbContext);
        }

        /// <summary>
        /// Grava o checkin VW. Modo "I" inclui o checkin e, sem agenda informada, cria a agenda
        /// (contato CAC_CONTATO e OFI_ATENDIMENTO); "A"/"N" alteram o checkin informado e marcam a
        /// entrada do veículo na agenda. origemIntegracao marca o contato criado como vindo de
        /// integração (agendamento digital).
        /// </summary>
        public ManterCheckinVWResponse ManterCheckinVW(ManterCheckinVWRequest request, bool origemIntegracao = false)
        {
            var retorno = new ManterCheckinVWResponse
            {
                Resposta = new RespostaResponse { Erro = 1, Mensagens = new List<object>() }
            };

            var checkin = request?.Checkin;
            if (checkin == null)
            {
                retorno.Resposta.Mensagens.Add("Checkin não informado.");
                return retorno;
            }

            ObterEmpresaRevenda(request.Filial, out int empresa, out int revenda);
            var placa = checkin.PlacaVeiculo?.Replace("-", "");
            var codigoAgenda = string.IsNullOrWhiteSpace(checkin.CodigoAgenda) || checkin.CodigoAgenda == "0" ? null : checkin.CodigoAgenda;
            int? consultor = string.IsNullOrWhiteSpace(checkin.CodigoConsultor) ? null : checkin.CodigoConsultor.ToInt();

            // Sem permissão para agendar no mesmo horário, uma agenda do consultor que já ocupa o
            // início informado impede a nova agenda.
            if (request.Modo == "I" && codigoAgenda == null && request.PermiteAgendamentoMesmoHorario != "S"
                && consultor.HasValue && !string.IsNullOrEmpty(checkin.DtaInicio))
            {
                var dataInicio = checkin.DtaInicio.ToDateTime();
                var agendaOcupada = checkinOficinaMetodosModulo.ObterAgendas(empresa, revenda, dataInicio, checkin.CodigoConsultor)
                    .Where(x => x.DataAgendamentoDB <= dataInicio && x.DataTerminoDB > dataInicio)
                    .Select(x => x.CodigoAgenda).FirstOrDefault();
                if (!string.IsNullOrEmpty(agendaOcupada))
                {
                    retorno.Resposta.Mensagens.Add($"O consultor possui a agenda [{agendaOcupada}], dentro do período informado.");
                    return retorno;
                }
            }

            int codigoCheckin;
            var transacao = DbContext.BeginTrasaction();
            try
            {
                if (request.Modo == "I")
                {
                    if (codigoAgenda == null)
                    {
                        codigoAgenda = IncluiAgenda(request, empresa, revenda, placa, consultor, origemIntegracao, transacao).ToString();
                    }

                    codigoCheckin = DbContext.ExecuteScalar<int>("select coalesce(max(nro_checkin), 0) + 1 from mob_checkin", null, transacao);
                    DbContext.Execute(@"
                                insert into mob_checkin
                                 (empresa, revenda, nro_checkin, avaliador, dta_checkin, contato, vendedor)
                                 values
                                 (:Empresa, :Revenda, :NroCheckin, :CodigoUsuario, :DtaCheckin, :Contato, :CodigoConsultor)", new
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NroCheckin = codigoCheckin,
                        CodigoUsuario = request.CodigoUsuario,
                        DtaCheckin = DateTime.Now,
                        Contato = codigoAgenda,
                        CodigoConsultor = consultor
                    }, transacao);
                }
                else
                {
                    codigoCheckin = checkin.CodigoCheckin;
                }

                if (codigoCheckin > 0)
                {
                    // Nos modos de alteração a agenda informada recebe a entrada do veículo.
                    var aguardandoProducaoMob = "N";
                    if (request.Modo != "I" && codigoAgenda != null)
                    {
                        aguardandoProducaoMob = "S";
                        DbContext.Execute(@"
                                        update OFI_ATENDIMENTO 
                                            set USU_ENTRADA_VEICULO = :CodigoUsuario,
                                                DTA_ENTRADA_VEICULO = :DtaEntrada
                                            where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                            and CONTATO = :Contato", new
                        {
                            CodigoUsuario = request.CodigoUsuario,
                            DtaEntrada = DateTime.Now,
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = codigoAgenda
                        }, transacao);
                    }

                    var marca = string.IsNullOrEmpty(request.Filial?.Bandeira) ? GerMarcaModulo.ObterMarca(empresa, revenda) : request.Filial.Bandeira;
                    int? tipoVeiculo = new MobTipoVeiculoModulo(DbContext).ObterId(checkin.CodigoTipoVeiculo, marca, transacao);
                    if (tipoVeiculo == 0)
                    {
                        tipoVeiculo = null;
                    }

                    DbContext.Execute(@"
                                    update mob_checkin
                                        set proprietario = :Proprietario, 
                                        avaliador = :CodigoUsuario, 
                                        nivel_combustivel = :NivelCombustivel, 
                                        kilometragem = :Quilometragem, 
                                        nro_prisma = :NumeroPrisma, 
                                        cor_prisma = :CorPrisma, 
                                        dta_checkin = :DtaCheckin, 
                                        observacao = :Observacao, 
                                        veiculo = :Veiculo, 
                                        placa = :PlacaVeiculo, 
                                        id_tipo_veiculo = :CodigoTipoVeiculo, 
                                        IMPORTADO = :Importado, 
                                        contato = :Contato
                                        where empresa = :Empresa
                                        and revenda = :Revenda
                                        and nro_checkin = :NroCheckin", new
                    {
                        Proprietario = checkin.Proprietario,
                        CodigoUsuario = request.CodigoUsuario,
                        NivelCombustivel = checkin.NivelCombustivel,
                        Quilometragem = checkin.Quilometragem,
                        NumeroPrisma = checkin.NumeroPrisma,
                        CorPrisma = checkin.CorPrisma,
                        DtaCheckin = DateTime.Now,
                        Observacao = checkin.Observacao,
                        Veiculo = checkin.Veiculo ?? checkin.VeiculoCliente?.Chassi,
                        PlacaVeiculo = placa,
                        CodigoTipoVeiculo = tipoVeiculo,
                        Importado = aguardandoProducaoMob,
                        Contato = codigoAgenda,
                        Empresa = empresa,
                        Revenda = revenda,
                        NroCheckin = codigoCheckin
                    }, transacao);
                }

                DbContext.CommitTransaction(transacao);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transacao);
                retorno.Resposta.Mensagens.Add("[Erro 7074] " + ex.Message);
                return retorno;
            }

            try
            {
                GravaSolicitacoes(checkin, empresa, revenda, codigoCheckin, codigoAgenda);
                GravaItensChecklist(checkin, empresa, revenda, codigoCheckin);
            }
            catch (Exception ex)
            {
                retorno.Resposta.Mensagens.Add("[Erro 7074] " + ex.Message);
                retorno.CodigoCheckin = codigoCheckin;
                retorno.CodigoAgenda = codigoAgenda.ToLong();
                return retorno;
            }

            retorno.Resposta.Erro = 0;
            retorno.CodigoCheckin = codigoCheckin;
            retorno.CodigoAgenda = codigoAgenda.ToLong();
            return retorno;
        }

        /// <summary>
        /// Cria a agenda do checkin: o contato da oficina com os padrões dos parâmetros de oficina
        /// e o atendimento (OFI_ATENDIMENTO) no período informado.
        /// </summary>
        private long IncluiAgenda(ManterCheckinVWRequest request, int empresa, int revenda, string placa, int? consultor, bool origemIntegracao, IDbTransaction transacao)
        {
            var checkin = request.Checkin;
            var usuario = request.CodigoUsuario.ToInt();
            var padraoOficina = new OfiParametroModulo(DbContext).ObterPadroesNovoContatoOficina(empresa, revenda, transacao);
            int cliente = checkin.CodigoClienteManter > 0 ? checkin.CodigoClienteManter
                        : checkin.Cliente?.CodigoCliente > 0 ? checkin.Cliente.CodigoCliente
                        : checkin.VeiculoCliente?.CodigoCliente ?? 0;

            long contato = new CacContatoModulo(DbContext).NovoContato(
                "A",
                "ATENDIMENTO NA OFICINA",
                "P",
                "O",
                1,
                padraoOficina?.TipoContato ?? 0,
                padraoOficina?.SubTipoContato ?? 0,
                usuario,
                usuario,
                cliente,
                padraoOficina?.FormaContato ?? 0,
                padraoOficina?.OrigemTrafego,
                empresa,
                revenda,
                bOrigemIntegracao: origemIntegracao,
                transaction: transacao);

            if (contato <= 0)
            {
                throw new Exception("Não foi possível gerar o contato da agenda.");
            }

            var veiculo = checkin.VeiculoCliente;
            DateTime? dataInicio = string.IsNullOrEmpty(checkin.DtaInicio) ? DateTime.Now : checkin.DtaInicio.ToDateTime();
            DateTime? dataTermino = string.IsNullOrEmpty(checkin.DtaTermino) ? null : checkin.DtaTermino.ToDateTime();

            new OfiAtendimentoModulo(DbContext).InserirOfiAtendimento(new OfiAtendimento
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Origem = 'O',
                Situacao = 0,
                Usuario = usuario,
                BrirazoSolicitacao = 1,
                DtaAgendamento = dataInicio,
                DtaTermino = dataTermino,
                Vendedor = consultor,
                VendedorAgendado = consultor,
                ClienteEmissaoNf = cliente > 0 ? cliente : null,
                ClienteFaturamento = cliente > 0 ? cliente : null,
                Chassi = veiculo?.Chassi,
                Placa = string.IsNullOrEmpty(placa) ? veiculo?.Placa : placa,
                Modelo = veiculo?.CodigoModelo,
                AnoModelo = veiculo?.AnoModelo > 0 ? veiculo.AnoModelo : null,
                AnoFabricacao = veiculo?.AnoFabricacao > 0 ? veiculo.AnoFabricacao : null,
                Kilometragem = checkin.Quilometragem > 0 ? checkin.Quilometragem : veiculo?.Quilometragem,
                NomeContato = checkin.Proprietario ?? checkin.Cliente?.NomeCliente ?? veiculo?.NomeCliente,
                Observacao = checkin.Observacao
            }, transacao);

            return contato;
        }

        /// <summary>
        /// Regrava as solicitações do checkin com as suas peças e serviços (com o pacote, quando
        /// houver).
        /// </summary>
        private void GravaSolicitacoes(CheckinRequestModel checkin, int empresa, int revenda, int codigoCheckin, string codigoAgenda)
        {
            var parametros = new ParametrosCarregarCheckinModel
            {
                Empresa = empresa,
                Revenda = revenda,
                CodigoCheckin = codigoCheckin,
                CodigoAgenda = codigoAgenda
            };

            checkinOficinaMetodosModulo.ExcluiSolicitacao(parametros);

            if (checkin.Solicitacoes == null)
            {
                return;
            }

            for (int i = 0; i < checkin.Solicitacoes.Count; i++)
            {
                var solicitacao = checkin.Solicitacoes[i];
                int sequencia = i + 1;

                checkinOficinaMetodosModulo.IncluiSolicitacao(parametros, sequencia, solicitacao.DescricaoSolicitacao ?? "", solicitacao.CodigoTipoServico.ToString(),
                    solicitacao.CodigoSolicitacaoOrigem, true,
                    solicitacao.TipoClassificacao > 0 ? solicitacao.TipoClassificacao.ToString() : null,
                    solicitacao.Excluida ? "S" : "N",
                    solicitacao.CodigoExclusao > 0 ? solicitacao.CodigoExclusao.ToString() : null);

                foreach (var item in solicitacao.Itens ?? new())
                {
                    string tabela, coluna;
                    if (item.TipoItem == "PCA")
                    {
                        tabela = "mob_checkin_peca_solicitada";
                        coluna = "item_estoque";
                    }
                    else if (item.TipoItem == "SRV")
                    {
                        tabela = "mob_checkin_servico_solicitado";
                        coluna = "servico";
                    }
                    else
                    {
                        continue;
                    }

                    DbContext.Execute($@"
                                insert into {tabela}
                                    (empresa, revenda, nro_checkin, nro_solicitacao, {coluna}, quantidade, val_unitario, kit, NRO_LANCAMENTO)
                                    values (:Empresa, :Revenda, :NroCheckin, :NroSolicitacao, :CodigoItem, :Quantidade, :ValorUnitario, :CodigoPacote, :NroLancamento)", new
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NroCheckin = codigoCheckin,
                        NroSolicitacao = sequencia,
                        CodigoItem = item.CodigoItem,
                        Quantidade = ConverteValor(item.QuantidadeItem),
                        ValorUnitario = ConverteValor(item.ValorUnitario),
                        CodigoPacote = string.IsNullOrEmpty(item.CodigoPacote) ? null : item.CodigoPacote,
                        NroLancamento = item.NroLancamento > 0 ? item.NroLancamento : (int?)null
                    });
                }
            }
        }

        /// <summary>
        /// Regrava os itens do checklist respondidos por categoria.
        /// </summary>
        private void GravaItensChecklist(CheckinRequestModel checkin, int empresa, int revenda, int codigoCheckin)
        {
            var parametros = new { Empresa = empresa, Revenda = revenda, NroCheckin = codigoCheckin };
            DbContext.Execute(@"delete from mob_checkin_item_checklist
                                 where empresa = :Empresa
                                   and revenda = :Revenda
                                   and nro_checkin = :NroCheckin", parametros);

            var categorias = checkin.ItensChecklistCategoria ?? checkin.CodigosItemChecklistCategoria;
            if (categorias == null)
            {
                return;
            }

            foreach (var item in categorias.SelectMany(c => c.Itens ?? new()))
            {
                DbContext.Execute(@"
                            insert into mob_checkin_item_checklist (empresa, revenda, nro_checkin, item_checklist, item_ok, reparar, observacao) 
                            values (:Empresa, :Revenda, :NroCheckin, :ItemChecklist, :ItemOk, :Reparar, :Observacao)", new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroCheckin = codigoCheckin,
                    ItemChecklist = item.CodigoItemChecklist,
                    ItemOk = item.Ok ? "S" : "N",
                    Reparar = item.Reparar ? "S" : "N",
                    Observacao = item.Obsevacao ?? ""
                });
            }
        }

        /// <summary>
        /// Valores do aplicativo chegam como texto com ponto decimal ("12.5").
        /// </summary>
        private static decimal ConverteValor(string valor)
        {
            return string.IsNullOrWhiteSpace(valor) ? 0 : Convert.ToDecimal(valor.Replace(",", "."), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// CodigoFilial do aplicativo é "empresa.revenda".
        /// </summary>
        private static void ObterEmpresaRevenda(FilialRequest filial, out int empresa, out int revenda)
        {
            var partes = (filial?.CodigoFilial ?? "").Split('.');
            empresa = partes.Length > 0 ? partes[0].ToInt() : 0;
            revenda = partes.Length > 1 ? partes[1].ToInt() : 0;
        }
    }
}
