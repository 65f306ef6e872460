/*
 * Reads and writes workshop service records (OFI_ATENDIMENTO rows) through the shared DbContext,
 * as one part of the partial OfiAtendimentoModulo class. Two fixed queries load records: one by
 * the key empresa/revenda/contato, and one by proposal contact, keeping only rows whose situation
 * is 0. The insert hands a whole OfiAtendimento object to a SQL constant defined elsewhere in the
 * class. The search builds its SQL from two helper methods and then overwrites the mileage of the
 * first hit from the checklist module. The tele-service lookup runs two queries: one for the list
 * of traffic-origin media and one for the contact itself. It then attaches that list to the
 * result.
 */
using Dapper;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo.Checklist;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Loads one service record by its full key: company (empresa), dealer (revenda) and
        /// contact (contato). The optional transaction lets the read see rows that the same
        /// transaction has written but not yet committed. Any null-or-missing behaviour comes from
        /// DbContext.Obter, not from this method.
        /// </summary>
        public OfiAtendimento ObterAtendimento(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            // Each column is aliased to the PascalCase name of an OfiAtendimento property, so the
            // mapper fills the object by name. A column added here without a matching property, or
            // with a misspelt alias, will not reach the object. :empresa, :revenda and :contato
            // are named bind variables taken from the anonymous object below.
            string sql =
                @"SELECT OfiAtendimento.EMPRESA Empresa
, OfiAtendimento.REVENDA Revenda
, OfiAtendimento.CONTATO Contato
, OfiAtendimento.ORIGEM Origem
, OfiAtendimento.SITUACAO Situacao
, OfiAtendimento.SEGURADORA Seguradora
, OfiAtendimento.CLIENTE_EMISSAO_NF ClienteEmissaoNf
, OfiAtendimento.CLIENTE_FATURAMENTO ClienteFaturamento
, OfiAtendimento.CHASSI Chassi
, OfiAtendimento.PLACA Placa
, OfiAtendimento.ANO_FABRICACAO AnoFabricacao
, OfiAtendimento.ANO_MODELO AnoModelo
, OfiAtendimento.COD_FROTA CodFrota
, OfiAtendimento.VENDEDOR Vendedor
, OfiAtendimento.VENDEDOR_AGENDADO VendedorAgendado
, OfiAtendimento.POLITICA_PRECO PoliticaPreco
, OfiAtendimento.MODELO Modelo
, OfiAtendimento.CONDICAO Condicao
, OfiAtendimento.DEPARTAMENTO Departamento
, OfiAtendimento.NRO_VIRADA NroVirada
, OfiAtendimento.KILOMETRAGEM Kilometragem
, OfiAtendimento.SERVICO_EXTERNO ServicoExterno
, OfiAtendimento.SERVICO_INTERNO ServicoInterno
, OfiAtendimento.SERVICO_GARANTIA ServicoGarantia
, OfiAtendimento.SERVICO_REVISAO ServicoRevisao
, OfiAtendimento.DTA_AGENDAMENTO DtaAgendamento
, OfiAtendimento.DTA_VALIDADE DtaValidade
, OfiAtendimento.DTA_PREVISTA DtaPrevista
, OfiAtendimento.DTA_LIBERACAO DtaLiberacao
, OfiAtendimento.DTA_ENTREGA DtaEntrega
, OfiAtendimento.DTA_TERMINO DtaTermino
, OfiAtendimento.CONDUTOR Condutor
, OfiAtendimento.DESTINO Destino
, OfiAtendimento.PROCEDENCIA Procedencia
, OfiAtendimento.VAL_FRANQUIA ValFranquia
, OfiAtendimento.STATUS Status
, OfiAtendimento.RETORNO Retorno
, OfiAtendimento.INSPECAO Inspecao
, OfiAtendimento.REQUISICAO Requisicao
, OfiAtendimento.REVISAO Revisao
, OfiAtendimento.EXPLICADO Explicado
, OfiAtendimento.RECALL Recall
, OfiAtendimento.USUARIO Usuario
, OfiAtendimento.OBSERVACAO Observacao
, OfiAtendimento.QTD_TEMPOS QtdTempos
, OfiAtendimento.BRIRAZO_SOLICITACAO BrirazoSolicitacao
, OfiAtendimento.TIPO_ATENDIMENTO TipoAtendimento
, OfiAtendimento.LOCALIZACAO Localizacao
, OfiAtendimento.MECANICO Mecanico
, OfiAtendimento.NOME_CONTATO NomeContato
, OfiAtendimento.REGIAO Regiao
, OfiAtendimento.SITUACAO_AGENDAMENTO SituacaoAgendamento
, OfiAtendimento.NRO_ATENDIMENTO_EXTERNO NroAtendimentoExterno
, OfiAtendimento.MAQUINA_PARADA MaquinaParada
, OfiAtendimento.NRO_CNH_CONDUTOR NroCnhCondutor
, OfiAtendimento.DESCRICAO_AGRUPADA DescricaoAgrupada
, OfiAtendimento.MOTIVO_CANCELAMENTO_AGENDA MotivoCancelamentoAgenda
, OfiAtendimento.CONTATO_ANTERIOR ContatoAnterior
, OfiAtendimento.TRANSPORTE_ALTERNATIVO TransporteAlternativo
, OfiAtendimento.MOTIVO_EXCLUSAO_AGENDAMENTO MotivoExclusaoAgendamento
, OfiAtendimento.CLIENTE_RENNOTIA ClienteRennotia
, OfiAtendimento.ENDERECO_RECOLHA EnderecoRecolha
, OfiAtendimento.ENDERECO_ENTREGA EnderecoEntrega
, OfiAtendimento.TIPO_RECEPCAO TipoRecepcao
, OfiAtendimento.TIPO_ENTREGA TipoEntrega
, OfiAtendimento.HORARIO_ESPECIAL HorarioEspecial
, OfiAtendimento.OBS_CUSTOS ObsCustos
, OfiAtendimento.OBS_PECAS ObsPecas
, OfiAtendimento.OBS_OUTROS ObsOutros
, OfiAtendimento.DTA_CONFIRMACAO_AGENDAMENTO DtaConfirmacaoAgendamento
, OfiAtendimento.USU_CONFIRMACAO_AGENDAMENTO UsuConfirmacaoAgendamento
, OfiAtendimento.DTA_ENTRADA_VEICULO DtaEntradaVeiculo
, OfiAtendimento.USU_ENTRADA_VEICULO UsuEntradaVeiculo
, OfiAtendimento.LOCALIZACAO_VEICULO LocalizacaoVeiculo
, OfiAtendimento.MOTIVO_ATRASO MotivoAtraso
, OfiAtendimento.HORARIO_ESPECIAL_RECEPCAO HorarioEspecialRecepcao
, OfiAtendimento.HORARIO_RECOLHA HorarioRecolha
, OfiAtendimento.SERVICO_FORDAGENDA ServicoFordagenda
, OfiAtendimento.NUMERACAO_NFOS NumeracaoNfos
, OfiAtendimento.ATENDIMENTO Atendimento
, OfiAtendimento.USUARIO_ATENDIMENTO UsuarioAtendimento
, OfiAtendimento.AGENDAMENTO_FABRICA AgendamentoFabrica
, OfiAtendimento.DTA_TRANS_ALTERNATIVO DtaTransAlternativo
, OfiAtendimento.LAVAR_CARRO LavarCarro
, OfiAtendimento.LEVA_PECAS_SUBST LevaPecasSubst
, OfiAtendimento.CLIENTE_AGUARDA ClienteAguarda
, OfiAtendimento.AGENDA_FORD_ENVIADA AgendaFordEnviada
, OfiAtendimento.SG_PADRAO SgPadrao
, OfiAtendimento.EXEMPLO Exemplo
, OfiAtendimento.DEPARTAMENTO_DEBITO DepartamentoDebito
, OfiAtendimento.REVENDA_DEBITO RevendaDebito
, OfiAtendimento.PEDIDO_PARTNET PedidoPartnet
, OfiAtendimento.CONTATO_BOUTIQUE ContatoBoutique
, OfiAtendimento.AGENDAMENTO_ENTREGA AgendamentoEntrega
, OfiAtendimento.TIPO_TRANSACAO_INT TipoTransacaoInt
, OfiAtendimento.TIPO_TRANSACAO_EXT TipoTransacaoExt
, OfiAtendimento.TIPO_TRANSACAO_GAR TipoTransacaoGar
, OfiAtendimento.DTA_INICIO_ATENDIMENTO DtaInicioAtendimento
, OfiAtendimento.CLIENTE_CONDUTOR ClienteCondutor
, OfiAtendimento.COD_RELAC_PROPRIETARIO CodRelacProprietario
, OfiAtendimento.TIPO_AGENDAMENTO TipoAgendamento
, OfiAtendimento.ENVIADO_ETKA EnviadoEtka
, OfiAtendimento.REVISAR_ENTREGA RevisarEntrega
, OfiAtendimento.TIPO_GARANTIA TipoGarantia
, OfiAtendimento.PRECISA_TESTE_RODAGEM PrecisaTesteRodagem
, OfiAtendimento.SITUACAO_LAVAGEM_CARRO SituacaoLavagemCarro
, OfiAtendimento.SITUACAO_XENTRY SituacaoXentry
, OfiAtendimento.CLIENTE_EMISSAO_NF_S ClienteEmissaoNfS
, OfiAtendimento.CLIENTE_FATURAMENTO_S ClienteFaturamentoS
, OfiAtendimento.CONTATO_ORIGEM ContatoOrigem
, OfiAtendimento.AGENDAMENTO_OSS_GM AgendamentoOssGm
, OfiAtendimento.DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPecas
, OfiAtendimento.DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaOficina
, OfiAtendimento.DTA_AGENDAMENTO_SUGERIDO DtaAgendamentoSugerido
, OfiAtendimento.MUN_SERV_EXT MunServExt
, OfiAtendimento.AGENDA_ONLINE_LEAD_ID AgendaOnlineLeadId
, OfiAtendimento.AGENDA_ONLINE_PROTOCOLO AgendaOnlineProtocolo
, OfiAtendimento.AGENDA_ONLINE_SITUACAO AgendaOnlineSituacao
, OfiAtendimento.AGENDAMENTO_FLYCHAT AgendamentoFlychat
, OfiAtendimento.OS_ORIGEM OsOrigem
, OfiAtendimento.SERVICO_ORIGEM ServicoOrigem
, OfiAtendimento.OS_RETRABALHO OsRetrabalho
, OfiAtendimento.COLABORACAO_VENDA ColaboracaoVenda
, OfiAtendimento.OSS_CONSULTADAS OssConsultadas
, OfiAtendimento.POSSUI_RECALL PossuiRecall
, OfiAtendimento.ficha_colaboracao_venda FichaColaboracaoVenda
, OfiAtendimento.AGENDAMENTO_INSPECAO AgendamentoInspecao
, OfiAtendimento.OFIC_DEDICADA_ATEND_CAMPO OficDedicadaAtendCampo
, OfiAtendimento.PARCEIRO_FLYCHAT ParceiroFlychat
, OfiAtendimento.BOX Box
, OfiAtendimento.CONTATO_PROPOSTA ContatoProposta
, OfiAtendimento.AGENDAMENTO_EXPRESSO AgendamentoExpresso  
 FROM OFI_ATENDIMENTO OfiAtendimento  WHERE OfiAtendimento.EMPRESA = :empresa  AND OfiAtendimento.REVENDA = :revenda AND OfiAtendimento.CONTATO = :contato";
            // The anonymous object's property names must match the bind variables in the SQL
            // (empresa, revenda, contato). Renaming a method parameter would break the binding.
            return DbContext.Obter<OfiAtendimento>(
                 sql,
                 new { empresa, revenda, contato },
                 dbTransaction
             );
        }

        /// <summary>
        /// Returns every service record of this company and dealer that points to the given
        /// proposal contact through CONTATO_PROPOSTA and still has SITUACAO = 0. The result is a
        /// list because several records may reference the same proposal. The result may be empty.
        /// </summary>
        public List<OfiAtendimento> ObterAtendimentoContatoProposta(int empresa, int revenda, long contatoProposta, IDbTransaction dbTransaction = null)
        {
            // The column list matches ObterAtendimento, so both methods fill the same
            // OfiAtendimento shape. The only differences are the filter on CONTATO_PROPOSTA
            // instead of CONTATO and the extra condition SITUACAO = 0. A change to the record's
            // columns has to be made in both SQL strings.
            string sql =
                @"SELECT OfiAtendimento.EMPRESA Empresa
, OfiAtendimento.REVENDA Revenda
, OfiAtendimento.CONTATO Contato
, OfiAtendimento.ORIGEM Origem
, OfiAtendimento.SITUACAO Situacao
, OfiAtendimento.SEGURADORA Seguradora
, OfiAtendimento.CLIENTE_EMISSAO_NF ClienteEmissaoNf
, OfiAtendimento.CLIENTE_FATURAMENTO ClienteFaturamento
, OfiAtendimento.CHASSI Chassi
, OfiAtendimento.PLACA Placa
, OfiAtendimento.ANO_FABRICACAO AnoFabricacao
, OfiAtendimento.ANO_MODELO AnoModelo
, OfiAtendimento.COD_FROTA CodFrota
, OfiAtendimento.VENDEDOR Vendedor
, OfiAtendimento.VENDEDOR_AGENDADO VendedorAgendado
, OfiAtendimento.POLITICA_PRECO PoliticaPreco
, OfiAtendimento.MODELO Modelo
, OfiAtendimento.CONDICAO Condicao
, OfiAtendimento.DEPARTAMENTO Departamento
, OfiAtendimento.NRO_VIRADA NroVirada
, OfiAtendimento.KILOMETRAGEM Kilometragem
, OfiAtendimento.SERVICO_EXTERNO ServicoExterno
, OfiAtendimento.SERVICO_INTERNO ServicoInterno
, OfiAtendimento.SERVICO_GARANTIA ServicoGarantia
, OfiAtendimento.SERVICO_REVISAO ServicoRevisao
, OfiAtendimento.DTA_AGENDAMENTO DtaAgendamento
, OfiAtendimento.DTA_VALIDADE DtaValidade
, OfiAtendimento.DTA_PREVISTA DtaPrevista
, OfiAtendimento.DTA_LIBERACAO DtaLiberacao
, OfiAtendimento.DTA_ENTREGA DtaEntrega
, OfiAtendimento.DTA_TERMINO DtaTermino
, OfiAtendimento.CONDUTOR Condutor
, OfiAtendimento.DESTINO Destino
, OfiAtendimento.PROCEDENCIA Procedencia
, OfiAtendimento.VAL_FRANQUIA ValFranquia
, OfiAtendimento.STATUS Status
, OfiAtendimento.RETORNO Retorno
, OfiAtendimento.INSPECAO Inspecao
, OfiAtendimento.REQUISICAO Requisicao
, OfiAtendimento.REVISAO Revisao
, OfiAtendimento.EXPLICADO Explicado
, OfiAtendimento.RECALL Recall
, OfiAtendimento.USUARIO Usuario
, OfiAtendimento.OBSERVACAO Observacao
, OfiAtendimento.QTD_TEMPOS QtdTempos
, OfiAtendimento.BRIRAZO_SOLICITACAO BrirazoSolicitacao
, OfiAtendimento.TIPO_ATENDIMENTO TipoAtendimento
, OfiAtendimento.LOCALIZACAO Localizacao
, OfiAtendimento.MECANICO Mecanico
, OfiAtendimento.NOME_CONTATO NomeContato
, OfiAtendimento.REGIAO Regiao
, OfiAtendimento.SITUACAO_AGENDAMENTO SituacaoAgendamento
, OfiAtendimento.NRO_ATENDIMENTO_EXTERNO NroAtendimentoExterno
, OfiAtendimento.MAQUINA_PARADA MaquinaParada
, OfiAtendimento.NRO_CNH_CONDUTOR NroCnhCondutor
, OfiAtendimento.DESCRICAO_AGRUPADA DescricaoAgrupada
, OfiAtendimento.MOTIVO_CANCELAMENTO_AGENDA MotivoCancelamentoAgenda
, OfiAtendimento.CONTATO_ANTERIOR ContatoAnterior
, OfiAtendimento.TRANSPORTE_ALTERNATIVO TransporteAlternativo
, OfiAtendimento.MOTIVO_EXCLUSAO_AGENDAMENTO MotivoExclusaoAgendamento
, OfiAtendimento.CLIENTE_RENNOTIA ClienteRennotia
, OfiAtendimento.ENDERECO_RECOLHA EnderecoRecolha
, OfiAtendimento.ENDERECO_ENTREGA EnderecoEntrega
, OfiAtendimento.TIPO_RECEPCAO TipoRecepcao
, OfiAtendimento.TIPO_ENTREGA TipoEntrega
, OfiAtendimento.HORARIO_ESPECIAL HorarioEspecial
, OfiAtendimento.OBS_CUSTOS ObsCustos
, OfiAtendimento.OBS_PECAS ObsPecas
, OfiAtendimento.OBS_OUTROS ObsOutros
, OfiAtendimento.DTA_CONFIRMACAO_AGENDAMENTO DtaConfirmacaoAgendamento
, OfiAtendimento.USU_CONFIRMACAO_AGENDAMENTO UsuConfirmacaoAgendamento
, OfiAtendimento.DTA_ENTRADA_VEICULO DtaEntradaVeiculo
, OfiAtendimento.USU_ENTRADA_VEICULO UsuEntradaVeiculo
, OfiAtendimento.LOCALIZACAO_VEICULO LocalizacaoVeiculo
, OfiAtendimento.MOTIVO_ATRASO MotivoAtraso
, OfiAtendimento.HORARIO_ESPECIAL_RECEPCAO HorarioEspecialRecepcao
, OfiAtendimento.HORARIO_RECOLHA HorarioRecolha
, OfiAtendimento.SERVICO_FORDAGENDA ServicoFordagenda
, OfiAtendimento.NUMERACAO_NFOS NumeracaoNfos
, OfiAtendimento.ATENDIMENTO Atendimento
, OfiAtendimento.USUARIO_ATENDIMENTO UsuarioAtendimento
, OfiAtendimento.AGENDAMENTO_FABRICA AgendamentoFabrica
, OfiAtendimento.DTA_TRANS_ALTERNATIVO DtaTransAlternativo
, OfiAtendimento.LAVAR_CARRO LavarCarro
, OfiAtendimento.LEVA_PECAS_SUBST LevaPecasSubst
, OfiAtendimento.CLIENTE_AGUARDA ClienteAguarda
, OfiAtendimento.AGENDA_FORD_ENVIADA AgendaFordEnviada
, OfiAtendimento.SG_PADRAO SgPadrao
, OfiAtendimento.EXEMPLO Exemplo
, OfiAtendimento.DEPARTAMENTO_DEBITO DepartamentoDebito
, OfiAtendimento.REVENDA_DEBITO RevendaDebito
, OfiAtendimento.PEDIDO_PARTNET PedidoPartnet
, OfiAtendimento.CONTATO_BOUTIQUE ContatoBoutique
, OfiAtendimento.AGENDAMENTO_ENTREGA AgendamentoEntrega
, OfiAtendimento.TIPO_TRANSACAO_INT TipoTransacaoInt
, OfiAtendimento.TIPO_TRANSACAO_EXT TipoTransacaoExt
, OfiAtendimento.TIPO_TRANSACAO_GAR TipoTransacaoGar
, OfiAtendimento.DTA_INICIO_ATENDIMENTO DtaInicioAtendimento
, OfiAtendimento.CLIENTE_CONDUTOR ClienteCondutor
, OfiAtendimento.COD_RELAC_PROPRIETARIO CodRelacProprietario
, OfiAtendimento.TIPO_AGENDAMENTO TipoAgendamento
, OfiAtendimento.ENVIADO_ETKA EnviadoEtka
, OfiAtendimento.REVISAR_ENTREGA RevisarEntrega
, OfiAtendimento.TIPO_GARANTIA TipoGarantia
, OfiAtendimento.PRECISA_TESTE_RODAGEM PrecisaTesteRodagem
, OfiAtendimento.SITUACAO_LAVAGEM_CARRO SituacaoLavagemCarro
, OfiAtendimento.SITUACAO_XENTRY SituacaoXentry
, OfiAtendimento.CLIENTE_EMISSAO_NF_S ClienteEmissaoNfS
, OfiAtendimento.CLIENTE_FATURAMENTO_S ClienteFaturamentoS
, OfiAtendimento.CONTATO_ORIGEM ContatoOrigem
, OfiAtendimento.AGENDAMENTO_OSS_GM AgendamentoOssGm
, OfiAtendimento.DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPecas
, OfiAtendimento.DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaOficina
, OfiAtendimento.DTA_AGENDAMENTO_SUGERIDO DtaAgendamentoSugerido
, OfiAtendimento.MUN_SERV_EXT MunServExt
, OfiAtendimento.AGENDA_ONLINE_LEAD_ID AgendaOnlineLeadId
, OfiAtendimento.AGENDA_ONLINE_PROTOCOLO AgendaOnlineProtocolo
, OfiAtendimento.AGENDA_ONLINE_SITUACAO AgendaOnlineSituacao
, OfiAtendimento.AGENDAMENTO_FLYCHAT AgendamentoFlychat
, OfiAtendimento.OS_ORIGEM OsOrigem
, OfiAtendimento.SERVICO_ORIGEM ServicoOrigem
, OfiAtendimento.OS_RETRABALHO OsRetrabalho
, OfiAtendimento.COLABORACAO_VENDA ColaboracaoVenda
, OfiAtendimento.OSS_CONSULTADAS OssConsultadas
, OfiAtendimento.POSSUI_RECALL PossuiRecall
, OfiAtendimento.ficha_colaboracao_venda FichaColaboracaoVenda
, OfiAtendimento.AGENDAMENTO_INSPECAO AgendamentoInspecao
, OfiAtendimento.OFIC_DEDICADA_ATEND_CAMPO OficDedicadaAtendCampo
, OfiAtendimento.PARCEIRO_FLYCHAT ParceiroFlychat
, OfiAtendimento.BOX Box
, OfiAtendimento.CONTATO_PROPOSTA ContatoProposta
, OfiAtendimento.AGENDAMENTO_EXPRESSO AgendamentoExpresso  
 FROM OFI_ATENDIMENTO OfiAtendimento  WHERE OfiAtendimento.EMPRESA = :empresa  AND OfiAtendimento.REVENDA = :revenda AND OfiAtendimento.CONTATO_PROPOSTA = :contatoProposta AND OfiAtendimento.SITUACAO = 0";
            // contatoProposta is bound by name to :contatoProposta. Unlike ObterAtendimento, this
            // call passes shouldRetrieveColumnNames: true to ObterLista.
            return DbContext.ObterLista<OfiAtendimento>(
                 sql,
                 new { empresa, revenda, contatoProposta },
                 dbTransaction,
                 shouldRetrieveColumnNames: true
             );
        }

        /// <summary>
        /// Inserts a new service record. The caller must fill every key and field the insert
        /// statement expects, because the object itself is the parameter source.
        /// </summary>
        public void InserirOfiAtendimento(OfiAtendimento atendimento, IDbTransaction dbTransaction = null)
        {

            // SQL_INSERT_OFI_ATENDIMENTO lives elsewhere in the partial class. Dapper-style
            // binding reads each of its bind variables from the OfiAtendimento property of the
            // same name.
            DbContext.Execute(SQL_INSERT_OFI_ATENDIMENTO, atendimento, dbTransaction);
        }

        /// <summary>
        /// Searches service records with the filters carried in the request. The first match, if
        /// any, then gets its mileage replaced with the value held by the checklist module.
        /// </summary>
        public IList<ProcurarAtendimentoResult> ProcurarAtendimento(ProcurarAtendimentoRequest request)
        {

            // The false passed here, and the matching false passed to the filter builder below,
            // select the same variant in both helpers. Keep the two in step, or the WHERE text may
            // not fit the SELECT it is appended to.
            var sqlConsulta = RetornarSqlConsultaProcurarAtendimento(false);

            // Builds the WHERE/AND fragment from the request's filled fields. The request object
            // is also the parameter source in the query, so every bind variable the fragment uses
            // must exist as a request property.
            var filtroBuscaPor = RetornarFiltrosConsultaProcurarAtendimento(request, false);

            // string.Join over a one-element array returns that element unchanged. The effect is
            // to append a space and the filter text to the base SQL. For example, "SELECT …" with
            // filter "AND X = :X" becomes "SELECT … AND X = :X".
            sqlConsulta += $" {string.Join("", new[] { filtroBuscaPor })}";

            // The whole request is passed as the parameter object, and its properties supply the
            // bind variables used by the filter fragment.
            var atendimentos = DbContext.ObterLista<ProcurarAtendimentoResult>(sqlConsulta, request);

            // With no matches, the mileage lookup is skipped and the empty list is returned as is.
            if (atendimentos.Count > 0)
            {
                // atendimentoFilter and primeiroAtendimento both hold the first element of the
                // same list, so they are the same object.
                var atendimentoFilter = atendimentos.First();

                var primeiroAtendimento = atendimentos.First();

                // Only the first result's Kilometragem is overwritten. It takes the value from
                // OfiChkLancamentoModulo for that record's company, dealer, contact and
                // service-order number (NroOs). Any later results keep the mileage returned by the
                // search query. A new checklist module instance is created on each call.
                primeiroAtendimento.Kilometragem = new OfiChkLancamentoModulo().ObtemKilometragemAtendimento(atendimentoFilter.Empresa, atendimentoFilter.Revenda, atendimentoFilter.Contato , atendimentoFilter.NroOs);
            }

            return atendimentos;
        }

        /// <summary>
        /// Loads the tele-service view of one contact, identified by the request's Empresa, Revenda
        /// and Contato, and attaches the list of active traffic-origin media for the company. The
        /// result may be null, and in that case no list is attached.
        /// </summary>
        public ProcurarTeleAtendimentoResult ProcurarTeleAtendimento(ProcurarTeleAtendimentoRequest request)
        {
            // Lists the company's traffic origins, excluding those with INATIVO_CONSULTAS = 'S',
            // sorted by description. The aliases match the properties of MidiaAtracao. Only
            // :Empresa is used, so only the request's company filters this list.
            var sqlMidiasAtracao = @" select ORIGEM_TRAFEGO CodigoMidiaAtracao , 
                            DES_ORIGEM_TRAFEGO DescricaoMidiaAtracao
                        from CAC_ORIGEM_TRAFEGO
                        where EMPRESA = :Empresa
                        and INATIVO_CONSULTAS <> 'S'
                        order by DES_ORIGEM_TRAFEGO ";


            // This query runs before the contact lookup and whether or not that lookup finds
            // anything.
            var listaMidiasAtracao = DbContext.ObterLista<MidiaAtracao>(sqlMidiasAtracao, request);

            // The joins to CAC_CONTATO and FAT_CLIENTE are inner joins, so a contact with no
            // matching CAC_CONTATO or client row returns no record. Traffic origin, service order
            // and budget are left joins and may be absent. A budget counts only if at least one
            // OFI_SOLICITACAO row references it for the same company and dealer.
            var sqlTeleAtendimento = @" select oa.EMPRESA Empresa, 
                        oa.REVENDA Revenda, 
                        oa.CONTATO Contato, 
                        oa.ORIGEM TipoAtendimento, 
                        cc.ORIGEM_TRAFEGO MidiaAtracao, 
                        ot.DES_ORIGEM_TRAFEGO DescricaoMidiaAtracao, 
                        CC.CLIENTE Cliente, 
                        fc.NOME NomeCliente, 
                        fc.CELULAR CelularCliente,
                        (
                        case when( coalesce(OOS.SERVICO_EXTERNO, 0) = 8 OR coalesce(OOS.SERVICO_INTERNO, 0) = 8 OR coalesce(OOS.SERVICO_GARANTIA, 0) = 8 )
                            then 7
                            WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL 
                            then 6
                            else OA.SITUACAO
                        end
                        ) Situacao
                        ,(
                        case when( coalesce(OOS.SERVICO_EXTERNO, 0) = 8 OR coalesce(OOS.SERVICO_INTERNO, 0) = 8 OR coalesce(OOS.SERVICO_GARANTIA, 0) = 8 )
                            then 'FRENTE DE CAIXA'
                            WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 'ORÇADO'
                            else CASE OA.SITUACAO
                                    WHEN 0 THEN 'ABERTO'
                                    WHEN 1 THEN 'ORDEM DE SERVIÇO'                                         
                                    WHEN 8 THEN 'CANCELADO'
                                    WHEN 9 THEN 'ENCERRADO'
                                    ELSE 'NÃO IDENTIFICADO'
                                END
                        end
                        ) DescricaoSituacao,
	                    CASE 
		                    WHEN OA.ORIGEM = 'P' THEN 
			                    32
		                    WHEN OA.ORIGEM = 'O' AND OOS.NRO_OS > 0 THEN
			                    28
		                    WHEN OA.ORIGEM = 'O' THEN 
			                    27 
		                    ELSE 
			                    0
	                    END codigoOrigem,
	                    OOS.NRO_OS NroOs
                    from OFI_ATENDIMENTO OA
                    inner join CAC_CONTATO CC on (oa.EMPRESA = cc.EMPRESA and oa.REVENDA = cc.REVENDA and oa.CONTATO = cc.CONTATO)
                    left join CAC_ORIGEM_TRAFEGO OT on (cc.EMPRESA = ot.EMPRESA and cc.ORIGEM_TRAFEGO = ot.ORIGEM_TRAFEGO)
                    inner join FAT_CLIENTE FC on (CC.CLIENTE = fc.CLIENTE)
                    left join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA  = OA.EMPRESA AND OOS.REVENDA = OA.REVENDA AND OOS.CONTATO = OA.CONTATO)
                    LEFT JOIN OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA 
                           AND OA.REVENDA = OO.REVENDA 
                           AND OA.CONTATO = OO.CONTATO
					                   AND EXISTS (SELECT 1 FROM OFI_SOLICITACAO OS 
							                            WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO
								                            AND OS.EMPRESA = OA.EMPRESA
								                            AND OS.REVENDA = OA.REVENDA))
                    where 
                        oa.EMPRESA = :Empresa
                        and oa.REVENDA = :Revenda
                        and oa.CONTATO = :Contato
                    ";

            // Binds :Empresa, :Revenda and :Contato from the request's properties of those names.
            var teleAtendimento = DbContext.Obter<ProcurarTeleAtendimentoResult>(sqlTeleAtendimento, request);

            // The check guards against a null result, in which case there is no object to attach
            // the list to.
            if(teleAtendimento is not null)
            {
                // The media list is attached to the found contact so a caller gets the selected
                // origin (MidiaAtracao) and the choices available in a single result.
                teleAtendimento.ListaMidiasAtracao = listaMidiasAtracao;
            }

            // Returns the contact with its media list attached, or null exactly as DbContext.Obter
            // returned it.
            return teleAtendimento;
        }
    }
}
