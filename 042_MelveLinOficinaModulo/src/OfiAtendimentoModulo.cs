/*
 * Totals a service order's parts and services lines and turns their discount sums into
 * percentages, using a rounding rule that keeps the coarsest precision whose error stays small in
 * money terms. It also reads order data from OFI_ATENDIMENTO in two ways: one method builds SQL
 * text with the key values written in and runs it through Conexao.GetInstance(), and the other
 * binds named parameters through the injected DbContext, optionally inside a transaction the
 * caller supplies. Two SQL constants give the column list for reading whole rows and for inserting
 * one. Every construction also creates its own set of helper modules through their parameterless
 * constructors.
 */
using System;
using System.Data;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Column reference qualified by the alias CC, so a query that uses it must alias its
        /// contact table as CC.
        /// </summary>
        private const string CcDtaContato = "CC.DTA_CONTATO";

        #region Construtores
        /// <summary>
        /// Passes null on to the context-taking constructor, so both constructors share one route
        /// into BaseModulo and the field initializers below.
        /// </summary>
        public OfiAtendimentoModulo() : this(null) { }
        public OfiAtendimentoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion Construtores

        #region Construtores externos
        /// <summary>
        /// These initializers run on every construction and call parameterless constructors, so the
        /// helper modules never receive the dbContext handed to this module.
        /// </summary>
        private readonly FatClienteModulo _fatClienteModulo = new FatClienteModulo();
        private readonly NorvinoPromoServicoModulo norvinoPromoServicoModulo = new NorvinoPromoServicoModulo();
        private readonly NorvinoPromoSerPromocaoModulo norvinoPromoSerPromocaoModulo = new NorvinoPromoSerPromocaoModulo();
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
        private readonly OfiFichaProprietarioModulo ofiFichaProprietarioModulo = new OfiFichaProprietarioModulo();
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        private readonly OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        private readonly GerCalendario gerCalendario = new GerCalendario();
        private readonly OfiRateioServicoMecanicoModulo ofiRateioServicoMecanicoModulo = new OfiRateioServicoMecanicoModulo();
        #endregion Construtores externos

        /// <summary>
        /// Both request.Pecas and request.Servicos must be non-null, since they are enumerated and
        /// counted directly. Each percentage is set only when its guard holds; otherwise it keeps
        /// whatever value the result object starts with. No percentage is computed for the
        /// franchise discount sums.
        /// </summary>
        public CalcularValoresEDescontosAtendimentoResult CalculaValoresEDescontosAtendimento(CalcularValoresEDescontosAtendimentoRequest request)
        {
            var retorno = new CalcularValoresEDescontosAtendimentoResult();

            foreach (var peca in request.Pecas)
            {
                // ValTotal is the net line value, so adding back all three discounts gives the
                // gross amount. For example, ValTotal 80, ValDesconto 10, promo 5 and franchise 5
                // add 100 to TotalPecas.
                retorno.TotalPecas += peca.ValTotal + peca.ValDesconto + peca.ValDescontoBeltaroPromo + peca.ValDescontoFranquia;
                retorno.DescontoPecas += peca.ValDesconto;
                retorno.DescontoPecasBeltaroPromo += peca.ValDescontoBeltaroPromo;
                retorno.DescontoFranquiaPecas += peca.ValDescontoFranquia;
            }

            foreach (var servicos in request.Servicos)
            {
                // ValDescontoBeltaroPromo is nullable on services, unlike on parts, so a missing
                // promo discount counts as zero in both the total and the promo sum.
                retorno.TotalServicos += servicos.ValTotal + servicos.ValDesconto + (servicos.ValDescontoBeltaroPromo ?? 0) + servicos.ValDescontoFranquia;
                retorno.DescontoServicos += servicos.ValDesconto;
                retorno.DescontoServicosBeltaroPromo += (servicos.ValDescontoBeltaroPromo ?? 0);
                retorno.DescontoFranquiaServicos += servicos.ValDescontoFranquia;
            }

            // The guards keep zero totals away from the division. Because the gross total already
            // contains the manual discount, the reduced denominator is at least DescontoPecas
            // whenever the amounts are non-negative.
            if (request.Pecas.Count > 0 && retorno.DescontoPecas > 0 && retorno.TotalPecas > 0)
            {
                // The manual discount is measured against the gross total minus the promo
                // discount, so it is relative to the price after the promotion. With the 100/10/5
                // line above, this is CalculaPercentualDesconto(10, 95).
                retorno.PerDescontoPecas = CalculaPercentualDesconto(retorno.DescontoPecas, retorno.TotalPecas - retorno.DescontoPecasBeltaroPromo);
            }

            if (request.Pecas.Count > 0 && retorno.DescontoPecasBeltaroPromo > 0 && retorno.TotalPecas > 0)
            {
                // The promo discount is measured against the full gross total, so the 100/5
                // example gives CalculaPercentualDesconto(5, 100), which is exactly 5.
                retorno.PerDescontoPecasBeltaroPromo = CalculaPercentualDesconto(retorno.DescontoPecasBeltaroPromo, retorno.TotalPecas);
            }

            if (request.Servicos.Count > 0 && retorno.DescontoServicos > 0 && retorno.TotalServicos > 0)
            {
                // This mirrors the parts case. The manual service discount is measured against the
                // gross service total minus the promo service discount.
                retorno.PerDescontoServicos = CalculaPercentualDesconto(retorno.DescontoServicos, retorno.TotalServicos - retorno.DescontoServicosBeltaroPromo);
            }

            if (request.Servicos.Count > 0 && retorno.DescontoServicosBeltaroPromo > 0 && retorno.TotalServicos > 0)
            {
                // This mirrors the parts promo case and uses the whole gross service total as the
                // base.
                retorno.PerDescontoServicosBeltaroPromo = CalculaPercentualDesconto(retorno.DescontoServicosBeltaroPromo, retorno.TotalServicos);
            }

            return retorno;
        }

        /// <summary>
        /// Picks the fewest decimal places whose rounding error, scaled by ValorTotal, stays under
        /// 0.6. The product is percentage points times the base, so 0.6 corresponds to a money
        /// difference of 0.006. If ValorTotal is zero, the quotient is infinite or NaN; the first
        /// three tests then fail and the method falls through to three decimals. The callers in
        /// this class only pass positive bases.
        /// </summary>
        public static double CalculaPercentualDesconto(double ValorDesconto, double ValorTotal)
        {
            double Percentual = (ValorDesconto / ValorTotal) * 100;

            var PercentualArredondado0 = Percentual.Arredonda(0);
            var PercentualArredondado1 = Percentual.Arredonda(1);
            var PercentualArredondado2 = Percentual.Arredonda(2);

            // Example for (10, 95): Percentual is 10.5263…. With candidates 11, 10.5 and 10.53,
            // the errors are about 45, 2.5 and 0.35, so 10.53 is chosen. For (5, 100) the exact
            // value 5 passes at the first test.
            if (Math.Abs((Percentual - PercentualArredondado0) * ValorTotal) < 0.6)
            {
                Percentual = PercentualArredondado0;
            }
            else if (Math.Abs((Percentual - PercentualArredondado1) * ValorTotal) < 0.6)
            {
                Percentual = PercentualArredondado1;
            }
            else if (Math.Abs((Percentual - PercentualArredondado2) * ValorTotal) < 0.6)
            {
                Percentual = PercentualArredondado2;
            }
            else
            {
                // Three decimals is the fallback when none of the coarser candidates is close
                // enough for the given base.
                Percentual = Percentual.Arredonda(3);
            }

            return Percentual;
        }

        /// <summary>
        /// Returns the first row's CHASSI and DTA_AGENDAMENTO for the given company, dealership and
        /// contact key, or null if no row matches. The int and long arguments are written into the
        /// SQL text as numbers. The query goes through Conexao.GetInstance() rather than the
        /// DbContext passed to this module.
        /// </summary>
        public DataRow ObterDadosRecepçaoBoasVindas(int Empresa, int Revenda, long Contato)
        {
            try
            {
                DataRow _response = null;

                string _comando = $@"select OA.CHASSI,
                                    OA.DTA_AGENDAMENTO
                               from OFI_ATENDIMENTO OA
                              where OA.EMPRESA = {Empresa}
                                and OA.REVENDA = {Revenda}
                                and OA.CONTATO = {Contato}";
                DataSet _objDataSet = Conexao.GetInstance().GetData(_comando);

                // This assumes the DataSet always has at least one table. If several rows match,
                // only the first is returned.
                if (_objDataSet.Tables[0].Rows.Count > 0)
                {
                    _response = _objDataSet.Tables[0].Rows[0];
                }
                return _response;
            }
            catch (Exception ex)
            {
                // Callers get only the prefixed message text, because the original exception is
                // not attached as InnerException.
                throw new Exception("Falha Buscar a Chassi do Atendimento da Oficina. " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the department and the three transaction types of one order with named
        /// :Empresa/:Revenda/:Contato binds filled from the anonymous object. The column aliases
        /// match the model's property names so DbContext.Obter can map them. Passing dbTransaction
        /// lets the read see uncommitted changes made inside the caller's transaction.
        /// </summary>
        public BuscaDepartamentoTiposTransacaoModel BuscaDepartamentoTiposTransacao(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            const string sql = @"Select 
                                DEPARTAMENTO Departamento, 
                                TIPO_TRANSACAO_INT TipoTransacaoInt, 
                                TIPO_TRANSACAO_EXT TipoTransacaoExt, 
                                TIPO_TRANSACAO_GAR TipoTransacaoGar 
                                from OFI_ATENDIMENTO 
                                where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
            //param 
            var param = new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
            };
            //Response
            return DbContext.Obter<BuscaDepartamentoTiposTransacaoModel>(sql, param, dbTransaction);

        }

        /// <summary>
        /// Column list with every column aliased to a PascalCase property name, for mapping whole
        /// rows. It has no WHERE clause and ends with a space after the OfiAtendimento alias, so
        /// callers append their own filter. AGENDAMENTO_EXPRESSO is read here but is not among the
        /// insert columns.
        /// </summary>
        public const string SQL_SELECT_OFI_ATENDIMENTO = @"SELECT OfiAtendimento.EMPRESA Empresa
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
 FROM OFI_ATENDIMENTO OfiAtendimento ";

        /// <summary>
        /// Bind names mostly mirror the SELECT aliases, but the service-location columns bind to
        /// differently named parameters (for example TIPO_LOG_LOC_PRESTST to
        /// :TipoLogradouroLocalServico). The object passed in must expose those exact property
        /// names. This insert also writes columns that the select list does not read back, such as
        /// ID_AGENDAMENTO_SB, VEICULO_REBOCADO and DES_MOTIVO_BLOQUEIO.
        /// </summary>
        private const string SQL_INSERT_OFI_ATENDIMENTO = @"INSERT INTO OFI_ATENDIMENTO(EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, SEGURADORA, CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO, CHASSI, PLACA, ANO_FABRICACAO, ANO_MODELO, COD_FROTA, VENDEDOR, VENDEDOR_AGENDADO, POLITICA_PRECO, MODELO, CONDICAO, DEPARTAMENTO, NRO_VIRADA, KILOMETRAGEM, SERVICO_EXTERNO, SERVICO_INTERNO, SERVICO_GARANTIA, SERVICO_REVISAO, DTA_AGENDAMENTO, DTA_VALIDADE, DTA_PREVISTA, DTA_LIBERACAO, DTA_ENTREGA, DTA_TERMINO, CONDUTOR, DESTINO, PROCEDENCIA, VAL_FRANQUIA, STATUS, RETORNO, INSPECAO, REQUISICAO, REVISAO, EXPLICADO, RECALL, USUARIO, OBSERVACAO, QTD_TEMPOS, BRIRAZO_SOLICITACAO, TIPO_ATENDIMENTO, LOCALIZACAO, MECANICO, NOME_CONTATO, REGIAO, SITUACAO_AGENDAMENTO, NRO_ATENDIMENTO_EXTERNO, MAQUINA_PARADA, NRO_CNH_CONDUTOR, DESCRICAO_AGRUPADA, MOTIVO_CANCELAMENTO_AGENDA, CONTATO_ANTERIOR, TRANSPORTE_ALTERNATIVO, MOTIVO_EXCLUSAO_AGENDAMENTO, CLIENTE_RENNOTIA, ENDERECO_RECOLHA, ENDERECO_ENTREGA, TIPO_RECEPCAO, TIPO_ENTREGA, HORARIO_ESPECIAL, OBS_CUSTOS, OBS_PECAS, OBS_OUTROS, DTA_CONFIRMACAO_AGENDAMENTO, USU_CONFIRMACAO_AGENDAMENTO, DTA_ENTRADA_VEICULO, USU_ENTRADA_VEICULO, LOCALIZACAO_VEICULO, MOTIVO_ATRASO, HORARIO_ESPECIAL_RECEPCAO, HORARIO_RECOLHA, SERVICO_FORDAGENDA, NUMERACAO_NFOS, ATENDIMENTO, USUARIO_ATENDIMENTO, AGENDAMENTO_FABRICA, DTA_TRANS_ALTERNATIVO, LAVAR_CARRO, LEVA_PECAS_SUBST, CLIENTE_AGUARDA, AGENDA_FORD_ENVIADA, SG_PADRAO, EXEMPLO, DEPARTAMENTO_DEBITO, REVENDA_DEBITO, PEDIDO_PARTNET, CONTATO_BOUTIQUE, AGENDAMENTO_ENTREGA, TIPO_TRANSACAO_INT, TIPO_TRANSACAO_EXT, TIPO_TRANSACAO_GAR, DTA_INICIO_ATENDIMENTO, CLIENTE_CONDUTOR, COD_RELAC_PROPRIETARIO, TIPO_AGENDAMENTO, ENVIADO_ETKA, REVISAR_ENTREGA, TIPO_GARANTIA, PRECISA_TESTE_RODAGEM, SITUACAO_LAVAGEM_CARRO, SITUACAO_XENTRY, CLIENTE_EMISSAO_NF_S, CLIENTE_FATURAMENTO_S, CONTATO_ORIGEM, AGENDAMENTO_OSS_GM, DEPARTAMENTO_FRANQUIA_PECAS, DEPARTAMENTO_FRANQUIA_OFICINA, DTA_AGENDAMENTO_SUGERIDO, MUN_SERV_EXT, AGENDA_ONLINE_LEAD_ID, AGENDA_ONLINE_PROTOCOLO, AGENDA_ONLINE_SITUACAO, AGENDAMENTO_FLYCHAT, OS_ORIGEM, SERVICO_ORIGEM, OS_RETRABALHO, COLABORACAO_VENDA, OSS_CONSULTADAS, POSSUI_RECALL, ficha_colaboracao_venda, AGENDAMENTO_INSPECAO, OFIC_DEDICADA_ATEND_CAMPO, PARCEIRO_FLYCHAT, ID_AGENDAMENTO_SB, VEICULO_REBOCADO, TIPO_LOG_LOC_PRESTST, LOG_LOC_PREST, NUM_END_LOC_PREST, COMPL_END_LOC_PREST, BAIRRO_LOC_PREST, MUN_LOC_PREST, SIGLA_UF_LOC_PREST, CEP_END_LOC_PREST, BOX, CONTATO_PROPOSTA, ID_AGENDA_ONLINE_LANRERIA, ORIGEM_AGENDA_ONLINE_LANRERIA, DES_MOTIVO_BLOQUEIO) VALUES (:Empresa, :Revenda, :Contato, :Origem, :Situacao, :Seguradora, :ClienteEmissaoNf, :ClienteFaturamento, :Chassi, :Placa, :AnoFabricacao, :AnoModelo, :CodFrota, :Vendedor, :VendedorAgendado, :PoliticaPreco, :Modelo, :Condicao, :Departamento, :NroVirada, :Kilometragem, :ServicoExterno, :ServicoInterno, :ServicoGarantia, :ServicoRevisao, :DtaAgendamento, :DtaValidade, :DtaPrevista, :DtaLiberacao, :DtaEntrega, :DtaTermino, :Condutor, :Destino, :Procedencia, :ValFranquia, :Status, :Retorno, :Inspecao, :Requisicao, :Revisao, :Explicado, :Recall, :Usuario, :Observacao, :QtdTempos, :BrirazoSolicitacao, :TipoAtendimento, :Localizacao, :Mecanico, :NomeContato, :Regiao, :SituacaoAgendamento, :NroAtendimentoExterno, :MaquinaParada, :NroCnhCondutor, :DescricaoAgrupada, :MotivoCancelamentoAgenda, :ContatoAnterior, :TransporteAlternativo, :MotivoExclusaoAgendamento, :ClienteRennotia, :EnderecoRecolha, :EnderecoEntrega, :TipoRecepcao, :TipoEntrega, :HorarioEspecial, :ObsCustos, :ObsPecas, :ObsOutros, :DtaConfirmacaoAgendamento, :UsuConfirmacaoAgendamento, :DtaEntradaVeiculo, :UsuEntradaVeiculo, :LocalizacaoVeiculo, :MotivoAtraso, :HorarioEspecialRecepcao, :HorarioRecolha, :ServicoFordagenda, :NumeracaoNfos, :Atendimento, :UsuarioAtendimento, :AgendamentoFabrica, :DtaTransAlternativo, :LavarCarro, :LevaPecasSubst, :ClienteAguarda, :AgendaFordEnviada, :SgPadrao, :Exemplo, :DepartamentoDebito, :RevendaDebito, :PedidoPartnet, :ContatoBoutique, :AgendamentoEntrega, :TipoTransacaoInt, :TipoTransacaoExt, :TipoTransacaoGar, :DtaInicioAtendimento, :ClienteCondutor, :CodRelacProprietario, :TipoAgendamento, :EnviadoEtka, :RevisarEntrega, :TipoGarantia, :PrecisaTesteRodagem, :SituacaoLavagemCarro, :SituacaoXentry, :ClienteEmissaoNfS, :ClienteFaturamentoS, :ContatoOrigem, :AgendamentoOssGm, :DepartamentoFranquiaPecas, :DepartamentoFranquiaOficina, :DtaAgendamentoSugerido, :MunServExt, :AgendaOnlineLeadId, :AgendaOnlineProtocolo, :AgendaOnlineSituacao, :AgendamentoFlychat, :OsOrigem, :ServicoOrigem, :OsRetrabalho, :ColaboracaoVenda, :OssConsultadas, :PossuiRecall, :FichaColaboracaoVenda, :AgendamentoInspecao, :OficDedicadaAtendCampo, :ParceiroFlychat, :IdAgendamentoSB, :VeiculoRebocado, :TipoLogradouroLocalServico, :LogradouroLocalServico, :NroLocalServico, :ComplementoLocalServico, :BairroLocalServico, :MunicipioLocalServico, :UfLocalServico, :CepLocalServico, :Box, :ContatoProposta, :IdAgendaOnlineLanreria, :OrigemAgendaOnlineLanreria, :DesMotivoBloqueio)";
    }
}
