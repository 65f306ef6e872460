/*
 * Reads and updates OFI_ATENDIMENTO rows, each statement scoped by the same empresa, revenda and
 * contato key, covering a full read of a service record, rescheduling to a consultant,
 * cancellation or exclusion of a booking, date changes and several status flags. Reads go through
 * DbContext.Obter or ObterScalar and writes through Execute, with anonymous objects whose property
 * names bind the :named parameters. Most writes take an optional IDbTransaction so a caller can
 * group several of them. Rescheduling reads the current row and logs it against the incoming model
 * before it updates, so that order matters. The full read also consults GerRevendaModulo and
 * ofiFichaSeguimentoModulo to fill CondicaoUso.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Retorna os todos dados de um atendimento da ficha do Oficina (OFI_ATENDIMENTO)  
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public OfiAtendimentoPadraoModel ObterAtendimentoOfi(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Every join is a left outer join, so the atendimento row comes back even when its
            // contato, forma de contato, modelo, departamento, política de preço or vendedor
            // lookup is missing; those description columns are then null. FAT_CLIENTE hangs off
            // CCO.CLIENTE, so NomeCliente is also null whenever the CAC_CONTATO row is missing.
            // The aliases must match OfiAtendimentoPadraoModel property names for the mapping to
            // fill them.
            string sql =
        $@"Select ATE.EMPRESA Empresa,
                                   ATE.REVENDA Revenda,
                                   ATE.CONTATO Contato,
                                   ATE.SITUACAO Situacao,
                                   ATE.SEGURADORA Seguradora,
                                   ATE.CLIENTE_EMISSAO_NF ClienteEmissaoNfPecas,
                                   ATE.CLIENTE_FATURAMENTO ClienteFaturamentoPecas,
                                   ATE.CHASSI Chassi,
                                   ATE.PLACA Placa,
                                   ATE.ANO_FABRICACAO AnoFabricacao,
                                   ATE.ANO_MODELO AnoModelo,
                                   ATE.COD_FROTA CodFrota,
                                   ATE.VENDEDOR Vendedor,
                                   ATE.POLITICA_PRECO PoliticaPreco,
                                   ATE.MODELO Modelo,
                                   ATE.DEPARTAMENTO Departamento,
                                   ATE.NRO_VIRADA NroVirada,
                                   ATE.KILOMETRAGEM Km,
                                   ATE.DTA_AGENDAMENTO DataVisita,
                                   ATE.DTA_VALIDADE DataValidade,
                                   ATE.DTA_PREVISTA PrevisaoEntrega,
                                   ATE.CONDUTOR Condutor,
                                   ATE.DESTINO Destino,
                                   ATE.PROCEDENCIA Procedencia,
                                   ATE.VAL_FRANQUIA ValFranquia,
                                   ATE.USUARIO Usuario,
                                   ATE.OBSERVACAO Observacao,
                                   ATE.TIPO_ATENDIMENTO TipoAtendimento,
                                   ATE.LOCALIZACAO Localizacao,
                                   ATE.MECANICO Mecanico,
                                   ATE.NOME_CONTATO NomeContato,
                                   ATE.REGIAO Regiao,
                                   ATE.MAQUINA_PARADA MaquinaParada,
                                   ATE.NRO_CNH_CONDUTOR NroCnhCondutor,
                                   ATE.LAVAR_CARRO EntregarVeiculoLavado,
                                   ATE.LEVA_PECAS_SUBST LevarPecasSubstituidas,
                                   ATE.CLIENTE_AGUARDA AguardaAtendimento,
                                   ATE.SG_PADRAO SgPadrao,
                                   ATE.DEPARTAMENTO_DEBITO DepartamentoDebitoServicoInterno,
                                   ATE.REVENDA_DEBITO RevendaDebitoServicoInterno,
                                   ATE.TIPO_TRANSACAO_INT TransacaoServicoInterno,
                                   ATE.TIPO_TRANSACAO_EXT TransacaoServicoExterno,
                                   ATE.TIPO_TRANSACAO_GAR TransacaoServicoGarantia,
                                   ATE.CLIENTE_CONDUTOR ClienteCondutor,
                                   ATE.COD_RELAC_PROPRIETARIO CodigoRelacionamentoProprietario,
                                   ATE.PRECISA_TESTE_RODAGEM ExecutarTesteRodagem,
                                   ATE.CLIENTE_EMISSAO_NF_S ClienteEmissaoNfServicos,
                                   ATE.CLIENTE_FATURAMENTO_S ClienteFaturamentoServicos,
                                   ATE.DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPeca,
                                   ATE.DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaServico,
                                   ATE.MUN_SERV_EXT CodigoMunicipio,
                                   ATE.COLABORACAO_VENDA ColaboracaoVendas,
                                   ATE.AGENDAMENTO_INSPECAO AgendamentoInspecao,
                                   ATE.OFIC_DEDICADA_ATEND_CAMPO OficinaDedicada,
                                   ATE.VEICULO_REBOCADO VeiculoRebocado,
                                   ATE.TIPO_LOG_LOC_PRESTST TipoLogradouro,
                                   ATE.LOG_LOC_PREST Endereco,
                                   ATE.NUM_END_LOC_PREST Numero,
                                   ATE.BAIRRO_LOC_PREST Bairro,
                                   ATE.COMPL_END_LOC_PREST Complemento,
                                   ATE.MUN_LOC_PREST Cidade,
                                   ATE.CEP_END_LOC_PREST Cep,
                                   ATE.SIGLA_UF_LOC_PREST Uf,
                                   CCO.FORMA_CONTATO FormaContato,
                                   CFC.DES_FORMA_CONTATO DescricaoFormaContato,
                                   VMO.DES_MODELO DescricaoModelo,
                                   GDE.NOME DescricaoDepartamento,
                                   OPP.DES_POLITICA DescricaoPoliticaPreco,
                                   FVE.NOME NomeVendedor,
                                   CCO.CLIENTE Cliente,
                                   FC.NOME NomeCliente
                              from OFI_ATENDIMENTO ATE
                                   left outer join CAC_CONTATO CCO
                                on (CCO.EMPRESA = ATE.EMPRESA
                               and  CCO.REVENDA = ATE.REVENDA
                               and  CCO.CONTATO = ATE.CONTATO)
                                   left outer join CAC_FORMA_CONTATO CFC
                                on (CFC.EMPRESA = CCO.EMPRESA
                               and  CFC.FORMA_CONTATO = CCO.FORMA_CONTATO)
                                   left outer join VEI_MODELO VMO
                                on (VMO.EMPRESA = ATE.EMPRESA
                               and  VMO.MODELO  = ATE.MODELO)
                                   left outer join GER_DEPARTAMENTO GDE
                                on (GDE.EMPRESA = ATE.EMPRESA
                               and  GDE.REVENDA = ATE.REVENDA
                               and  GDE.DEPARTAMENTO = ATE.DEPARTAMENTO)
                                   left outer join OFI_POLITICA_PRECO OPP
                                on (OPP.EMPRESA = ATE.EMPRESA
                               and  OPP.REVENDA = ATE.REVENDA
                               and  OPP.POLITICA_PRECO = ATE.POLITICA_PRECO)
                                   left outer join FAT_VENDEDOR FVE
                                on (FVE.EMPRESA  = ATE.EMPRESA
                               and  FVE.REVENDA  = ATE.REVENDA
                               and  FVE.VENDEDOR = ATE.VENDEDOR) 
                               left outer join FAT_CLIENTE FC
                                on (FC.CLIENTE = CCO.CLIENTE) 
                             where ATE.EMPRESA = :empresa
                               and ATE.REVENDA = :revenda
                               and ATE.CONTATO = :contato";

            // The transaction is passed through, so the read sees uncommitted changes the caller
            // made inside the same transaction.
            var OfiAtendimentoPadraoModel = DbContext.Obter<OfiAtendimentoPadraoModel>(sql, new { empresa, revenda, contato },transaction);

            // A missing atendimento is reported as an invalid-request exception rather than a null
            // return, so callers never receive null from this method.
            if (OfiAtendimentoPadraoModel == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Atendimento não existe");
            }

            // The revenda module is built from the same empresa and revenda; only its Marca is
            // used below.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(empresa, revenda);

            ObterFichaSeguimentoRequest obterFichaSeguimentoRequest = new ObterFichaSeguimentoRequest()
            {
                Chassi = OfiAtendimentoPadraoModel.Chassi
            };

            // The follow-up sheet is looked up by chassi only, and this happens for every brand
            // even though its result is used only in the brand branch below.
            var OfiFichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(obterFichaSeguimentoRequest);

            //quando não est com a condição de uso preenche 
            if (gerRevendaModulo.Marca == "VW")
            {
                // Inside the brand branch, a non-null GrupoManutencao overwrites CondicaoUso
                // whatever value the model already held; a null GrupoManutencao leaves CondicaoUso
                // as read.
                if (OfiFichaSeguimento.GrupoManutencao != null)
                {
                    OfiAtendimentoPadraoModel.CondicaoUso = OfiFichaSeguimento.GrupoManutencao;
                }
            }
            
            return OfiAtendimentoPadraoModel;
        }

        /// <summary>
        /// Retornar a origem de um atendimento da ficha do Oficina (OFI_ATENDIMENTO)
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public char? RetornaOrigemContato(int empresa, int revenda, long contato)
        {
            // Reads only the ORIGEM column for one atendimento key.
            string sqlStatement =
            @"select ORIGEM
                             from OFI_ATENDIMENTO
                            where EMPRESA = :empresa 
                              and REVENDA = :revenda
                              and CONTATO = :contato";

            // The nullable char target lets the call express an ORIGEM that has no value instead
            // of forcing a default character.
            return DbContext.ObterScalar<char?>(sqlStatement, new { empresa, revenda, contato });
        }
        
        /// <summary>
        /// Reschedules an atendimento: it loads the current row, writes a change log comparing it
        /// with the model, then rewrites the scheduling columns. It has no transaction parameter,
        /// so it cannot join a caller's transaction.
        /// </summary>
        public void ReagendamentoAgendaConsultor(OfiAtendimentoReagendamentoModel model)
        {
            // Copies Vendedor into VendedorAgendado before logging, so the logged model shows the
            // same consultant in both fields, matching the update that writes :Vendedor into both
            // columns.
            model.VendedorAgendado = model.Vendedor;

            // Selects every OFI_ATENDIMENTO column aliased to OfiAtendimento property names, so
            // the logged "before" snapshot can be compared field by field with the model.
            string sqlSelect = @"SELECT OfiAtendimento.EMPRESA Empresa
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
 FROM OFI_ATENDIMENTO OfiAtendimento  WHERE Empresa = :Empresa and Revenda = :Revenda and Contato = :Contato";

            // The key comes from the model's Empresa, Revenda and Contato, the same values the
            // update below uses.
            OfiAtendimento atendimentoOriginal = DbContext.Obter<OfiAtendimento>(sqlSelect, new{model.Empresa, model.Revenda, model.Contato});

            // Logged with action "A" and the key text built as empresa-revenda-contato, e.g.
            // 1-2-345 for Empresa 1, Revenda 2, Contato 345; the original row and the model are
            // handed over as the before and after images.
            _funcoesGerais.GravaLogAlteracao(
                            model.Empresa, 
                            model.Revenda, 
                            "A", 
                            "OFI_ATENDIMENTO", 
                            $"{model.Empresa}-{model.Revenda}-{model.Contato}", 
                            atendimentoOriginal, 
                            model);

            // Besides the new date and consultant, the update sets STATUS to 'AE' and clears the
            // confirmation date, the confirmation user and SITUACAO_AGENDAMENTO, so a rescheduled
            // booking must be confirmed again. With DtaTermino set, both DTA_TERMINO and
            // DTA_PREVISTA take that value; without it the text becomes "DTA_TERMINO = null" and
            // DTA_PREVISTA keeps its stored value.
            string sqlUpdate = @"update OFI_ATENDIMENTO
                    set DTA_AGENDAMENTO = :DtaAgendamento, 
                        VENDEDOR_AGENDADO = :Vendedor, 
                        VENDEDOR = :Vendedor, 
                        STATUS = 'AE', 
                        DTA_CONFIRMACAO_AGENDAMENTO = NULL, 
                        USU_CONFIRMACAO_AGENDAMENTO = NULL, 
                        SITUACAO_AGENDAMENTO = NULL, 
                        DTA_TERMINO = "
                        + (model.DtaTermino.HasValue ? @":DtaTermino,
                         DTA_PREVISTA = :DtaTermino" : "null") + @" WHERE EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and CONTATO = :Contato";

            // DtaTermino is always in the parameter object, even when the SQL text has no
            // :DtaTermino placeholder; the call also passes closeConnection: true.
            DbContext.ExecuteCommand(sqlUpdate,
                new
                {
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.DtaAgendamento,
                    model.Vendedor,
                    model.DtaTermino
                },
                closeConnection: true);
        }

        /// <summary>
        /// Buscar o nome do vendedor agendado em um atendimento
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public string NomeVendedor(int empresa, int revenda, long contato)
        {
            // Joins on VENDEDOR_AGENDADO rather than VENDEDOR, so it returns the scheduled
            // consultant's name; the inner join yields no row when that code has no FAT_VENDEDOR
            // match.
            string sql =
            @"select NOME
                           from FAT_VENDEDOR VEN, OFI_ATENDIMENTO ATE
                           where VEN.EMPRESA = ATE.EMPRESA
                             and VEN.REVENDA = ATE.REVENDA
                             and VEN.VENDEDOR = ATE.VENDEDOR_AGENDADO
                             and ATE.EMPRESA = :empresa
                             and ATE.REVENDA = :revenda
                             and ATE.CONTATO = :contato";

            // The single NOME column is mapped straight to string.
            return DbContext.Obter<string>(sql,new {empresa, revenda, contato});
        }

        public AgendaOnlineModel AgendaOnline(int empresa, int revenda, long contato)
        {
            // The inner join on VENDEDOR_AGENDADO means no row comes back when the scheduled
            // consultant is missing from FAT_VENDEDOR. It returns that consultant's
            // CODIGO_AGENDA_ONLINE together with the booking date and lead id.
            string sql =
                @"select FV.CODIGO_AGENDA_ONLINE CodigoAgendaOnline, 
                            	   OA.DTA_AGENDAMENTO DtaAgendamento, 
                                   OA.AGENDA_ONLINE_LEAD_ID AgendaOnlineLeadId                                    
                            from OFI_ATENDIMENTO OA                                          
                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA            
                                                        and FV.REVENDA = OA.REVENDA            
                                                        and FV.VENDEDOR = OA.VENDEDOR_AGENDADO)
                            where OA.EMPRESA = :empresa
                              and OA.REVENDA = :revenda
                              and OA.CONTATO = :contato";

            // The three aliases must match AgendaOnlineModel property names for the mapping to
            // fill them.
            return DbContext.Obter<AgendaOnlineModel>(sql, 
                    new
                    {
                        empresa, 
                        revenda,
                        contato
                    });
        }

        public void UpdateAgendaFordEnviada(int empresa, int revenda, long contato)
        {
            // Resets the agenda-sent flag to 'N' for one atendimento, with no transaction
            // parameter.
            string sql =
            @"update OFI_ATENDIMENTO 
                           set AGENDA_FORD_ENVIADA = 'N'
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";

            DbContext.Execute(sql, new {empresa, revenda, contato});
        }

        /// <summary>
        /// Sets the agenda-sent flag to the caller's value and SITUACAO_XENTRY to 'D' in one
        /// statement, so both change together and can join the caller's transaction.
        /// </summary>
        public void UpdateAgendaFordEnviadaXentry(int empresa, int revenda, long contato, string agendaFordEnviada, IDbTransaction transaction = null)
        {
            string sql =
                @"update OFI_ATENDIMENTO 
                           set AGENDA_FORD_ENVIADA = :agendaFordEnviada, SITUACAO_XENTRY = 'D' 
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";

            DbContext.Execute(sql, new {empresa, revenda, contato, agendaFordEnviada}, transaction);
        }
        /// <summary>
        /// Takes contato as int, unlike the long used by the other methods here.
        /// </summary>
        public bool IdAgendamentoSB(int empresa, int revenda, int contato) 
        {
            DataSet DtsOfi = new DataSet();

            // Asks BuscaParametros for the ID_AGENDAMENTO_SB column, with the key written straight
            // into the filter text; the values are ints, so only digits and signs can enter it.
            DtsOfi = _funcoesGerais.BuscaParametros(new[] {"ID_AGENDAMENTO_SB"}, "OFI_ATENDIMENTO",
                    new[] {$" EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {contato}"});
            // Returns true when the first table of the returned DataSet has any row, and false
            // when it has none.
            if (DtsOfi.Tables[0].Rows.Count > 0) 
                return true;
            else
                return false;

        }

        /// <summary>
        /// Marks the online-agenda situation as 'C' for one atendimento, outside any caller
        /// transaction.
        /// </summary>
        public void UpdateAgendaOnlineSituacao(int empresa, int revenda, long contato)
        {
            string sql =
                @"update OFI_ATENDIMENTO 
                           set AGENDA_ONLINE_SITUACAO = 'C'
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";

            DbContext.Execute(sql, new {empresa, revenda, contato});
        }

        /// <summary>
        /// Closes a booking by setting SITUACAO to 8 and recording whether it was excluded or
        /// cancelled, with an optional reason code.
        /// </summary>
        public void AtualizaAgendamento(int empresa, int revenda, long contato, int motivoExclusao, string acao, bool telaOutlook, IDbTransaction transaction = null)
        {
            string sql = @"update OFI_ATENDIMENTO
                           set SITUACAO = 8, ";

            // acao "E" stores 'E' in SITUACAO_AGENDAMENTO and "C" stores 'O'.
            if (acao == "E")
            {
                sql += "SITUACAO_AGENDAMENTO = 'E'";
            }
            else if (acao == "C")
            {
                sql += "SITUACAO_AGENDAMENTO = 'O'";
            }

            // When the call comes from the Outlook screen, DTA_TERMINO keeps its value; any other
            // caller has it cleared.
            if (!telaOutlook)
            {
                sql += ", DTA_TERMINO = null ";
            }

            // A reason code of zero or below is not written. For a positive code, acao decides the
            // column: "E" uses MOTIVO_EXCLUSAO_AGENDAMENTO and "C" uses
            // MOTIVO_CANCELAMENTO_AGENDA. For example, acao "C", telaOutlook false and code 3 give
            // "set SITUACAO = 8, SITUACAO_AGENDAMENTO = 'O', DTA_TERMINO = null ,
            // MOTIVO_CANCELAMENTO_AGENDA = :motivoExclusao where ...".
            if (motivoExclusao > 0)
            {
                if (acao == "E")
                {
                    sql += ", MOTIVO_EXCLUSAO_AGENDAMENTO = :motivoExclusao ";
                }
                else if (acao == "C")
                {
                    sql += ", MOTIVO_CANCELAMENTO_AGENDA = :motivoExclusao ";
                }
            }
                           
            // The key filter is appended last, after every optional SET fragment.
            sql += @"where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and CONTATO = :contato";

            // motivoExclusao is always bound, even when the built text has no :motivoExclusao
            // placeholder.
            DbContext.Execute(sql, new {empresa, revenda, contato, motivoExclusao}, transaction);
        }

        /// <summary>
        /// Writes the expected delivery date and the appointment date in one statement, so they
        /// can't get out of step through this call.
        /// </summary>
        public void AtualizaDatasAtendimento(int empresa, int revenda, long contato, DateTime dtaPrevista, DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE OFI_ATENDIMENTO
                                  SET DTA_PREVISTA = :dtaPrevista,
                                      DTA_AGENDAMENTO = :dtaAgendamento
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato, dtaPrevista, dtaAgendamento }, transaction);
        }

        /// <summary>
        /// Changes only DTA_AGENDAMENTO and leaves DTA_PREVISTA as stored, unlike
        /// AtualizaDatasAtendimento.
        /// </summary>
        public int AtualizaDataAgendamento(int empresa, int revenda, long contato, DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE OFI_ATENDIMENTO
                                  SET DTA_AGENDAMENTO = :dtaAgendamento
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND CONTATO = :contato";

            // Hands back whatever DbContext.Execute returns for the update.
            return DbContext.Execute(sql, new { empresa, revenda, contato, dtaAgendamento }, transaction);
        }

        /// <summary>
        /// One client code is written to all four client columns: NF issuing and billing, for both
        /// parts and the _S service columns. Chassi, model and mileage are replaced in the same
        /// statement.
        /// </summary>
        public void AtualizaClienteVeiculoAtendimento(OfiAtendimentoClienteVeiculoRequest ofiAtendimentoClienteVeiculoRequest,
            IDbTransaction transaction = null)
        {
            string sql = @"UPDATE OFI_ATENDIMENTO
                                  SET CLIENTE_EMISSAO_NF = :Cliente,
                                      CLIENTE_EMISSAO_NF_S = :Cliente,
                                      CLIENTE_FATURAMENTO = :Cliente,
                                      CLIENTE_FATURAMENTO_S = :Cliente,
                                      CHASSI = :Chassi,
                                      MODELO = :Modelo,
                                      KILOMETRAGEM = :Kilometragem
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND CONTATO = :Contato";

            // The request object itself is the parameter source, so its property names must match
            // :Cliente, :Chassi, :Modelo, :Kilometragem, :Empresa, :Revenda and :Contato.
            DbContext.Execute(sql, ofiAtendimentoClienteVeiculoRequest, transaction);
        }

        /// <summary>
        /// Returns one client code from the atendimento; only the parts-side columns are ever read,
        /// never the _S service ones.
        /// </summary>
        public int ObterClienteAtendimento(int empresa, int revenda, long contato, string tipoCliente = "F")
        {
            string cliente = "CLIENTE_FATURAMENTO";
            // "E" selects the NF-issuing client; any other value, including the default "F", keeps
            // the billing client.
            if (tipoCliente == "E")
            {
                cliente = "CLIENTE_EMISSAO_NF";
            }

            // The column name is joined into the SQL text, but it can only be one of the two
            // literals chosen above, never caller text.
            string sql = "Select " + cliente + " from OFI_ATENDIMENTO " +
                          @"
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

            // The column is read as an int scalar.
            return DbContext.ObterScalar<int>(sql, new {empresa, revenda, contato});
        }
    }
}
