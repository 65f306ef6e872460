/*
 * Backs the workshop budget-query screen. One method sets the screen's button and field flags from
 * the brand, the SMS settings, a workshop parameter and user permission 127. Another builds a
 * filtered SQL query over budgets, joined to the attendance, contact, salesperson, client and user
 * tables. A third reuses that query to load a single budget and then fetches its requests, parts
 * and unapproved items through other modules. The last sends the budget number to the client by
 * SMS. Every query is scoped by the filter's Empresa and Revenda.
 */
using AspNetCore.Reporting.ReportExecutionService;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Extensions;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models;
using MelveLin.Oficina;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Oficina.Modulo
{
    public class OfiConsultaOrcamentoModulo : BaseModulo
    {
        public OfiConsultaOrcamentoModulo() : this(null) { }
        public OfiConsultaOrcamentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// UsaSMS is read once and reused, so the SMS button is enabled only when it is also shown,
        /// and the configured check uses the same type 'O' that EnviarSms sends. MotivoVendaPerdida
        /// is true only when parameter UTILIZA_MOT_CANC_PADRAO_PREOS is not exactly "S" and the
        /// brand does not match "TOYO". For example, "N" with any other brand gives true, while "S"
        /// gives false whatever the brand.
        /// </summary>
        public InicializaOrcamentoModel InicializaTela(int empresa, int revenda, int usuario)
        {
            string Marca = new GerRevendaModulo().ObterMarca(empresa, revenda);
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            bool UsaSMS = funcoesGerais.UsaSMS(empresa, revenda);
            
            return new InicializaOrcamentoModel() 
            {
                LiberaBotaoCancelarOrcamento = funcoesGerais.PermissaoFuncao(usuario, 127),
                MostraBotaoSms = UsaSMS,
                LiberaBotaoSms = UsaSMS && funcoesGerais.SMSConfigurado(empresa, revenda, "O"),
                MotivoVendaPerdida = new OfiParametroModulo().ObterParametroOficina(empresa, revenda, "UTILIZA_MOT_CANC_PADRAO_PREOS") != "S" && !Marca.VerificaMarca(new string[] { "TOYO" })
            };
        }
        /// <summary>
        /// Appends one clause per filter that is set, then runs the base select with that tail.
        /// Scalar filters are bound as parameters, date ranges are written into the SQL as
        /// literals, and comma lists become integer lists for IN clauses. Unset filters add
        /// nothing, so an empty filter returns every budget of the Empresa and Revenda.
        /// </summary>
        public List<OfiConsultaOrcamentoModel> Procurar(FiltroConsultaOrcamentoModel filtro, IDbTransaction dbTransaction = null)
        {
            // Each stays null unless its filter string is non-empty. All three are always passed
            // to the query, but the SQL uses one only when its IN clause was appended.
            List<int> listaDepartamentos = null;
            List<int> listaMotivoVendaPerdida = null;
            List<int> listaMotivoNaoAprovacao = null;
            string condicao;
            condicao = filtro.Orcamento == null ? "" :
                   " AND ORC.NRO_ORCAMENTO = :Orcamento ";

            condicao += filtro.Cliente == null ? "" :
                   " AND CONTATO.CLIENTE = :Cliente ";

            condicao += filtro.Placa.IsNullOrEmpty() ? "" :
                   " AND ATENDE.PLACA = :Placa ";

            condicao += filtro.NroOs == null ? "" :
                   " AND CONTATO.NRO_OS = :NroOs ";

            if (!filtro.Departamento.IsNullOrEmpty())
            {
                condicao += " AND ATENDE.DEPARTAMENTO IN :validaDepartamento ";
                // Turns "3,7" into [3, 7]. Any entry that is not an integer, including the empty
                // one in "3,,7" or after a trailing comma, makes int.Parse throw FormatException
                // before the query runs.
                listaDepartamentos = filtro.Departamento.Split(',').Select(item => int.Parse(item)).ToList();
            }

            if (!filtro.MotivoVendaPerdida.IsNullOrEmpty())
            {
                condicao += " AND ORC.MOTIVO_VENDA_PERDIDA IN :validaMotivoVendaPerdida ";
                listaMotivoVendaPerdida = filtro.MotivoVendaPerdida.Split(',').Select(item => int.Parse(item)).ToList();
            }

            if (!filtro.MotivoNaoAprovacao.IsNullOrEmpty())
            {
                condicao += " AND ORC.MOTIVO_NAO_APROVACAO IN :validaMotivoNaoAprovacao ";
                listaMotivoNaoAprovacao = filtro.MotivoNaoAprovacao.Split(',').Select(item => int.Parse(item)).ToList();
            }

            condicao += filtro.Situacao == null ? "" :
                   " AND ORC.SITUACAO = :Situacao ";

            // 'N' also matches budgets whose APROVADO is null, mirroring the COALESCE in the
            // select list. 'S' matches only explicit approvals, and any other character adds no
            // condition.
            if (filtro.Aprovacao != null)
            {
                switch (filtro.Aprovacao)
                {
                    case 'N':
                        condicao += " AND COALESCE(ORC.APROVADO, 'N') = 'N' ";
                        break;
                    case 'S':
                        condicao += " AND ORC.APROVADO = 'S' ";
                        break;
                }
            }

            TipoBanco Tipo = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;
            // Applied only when both bounds are set, so a single bound is ignored. These dates are
            // embedded as literals in the format for the detected database. The budget date keeps
            // its time of day, while the validity range below is cut to whole dates.
            condicao += filtro.DataOrcamentoInicial > DateTime.MinValue && filtro.DataOrcamentoFinal > DateTime.MinValue ? $@" AND ORC.DTA_ORCAMENTO BETWEEN {filtro.DataOrcamentoInicial.DataHoraPSql(Tipo)}
                                                             AND {filtro.DataOrcamentoFinal.DataHoraPSql(Tipo)} " : "";

            // A null validity bound compares false against DateTime.MinValue, so the range is
            // skipped and .Value is never reached.
            condicao += filtro.DataValidadeInicial > DateTime.MinValue && filtro.DataValidadeFinal > DateTime.MinValue ? $@" AND ORC.DTA_VALIDADE BETWEEN {CNPUtils.DataHoraPSql(filtro.DataValidadeInicial.Value.Date, Tipo)}
                                                             AND {CNPUtils.DataHoraPSql(filtro.DataValidadeFinal.Value.Date, Tipo)} " : "";

            // Expired means a validity strictly before today at midnight, so a budget valid until
            // today still counts as current. This can combine with the validity range above.
            condicao += filtro.OrcamentoValidadeVencida ? " AND ORC.DTA_VALIDADE < " + CNPUtils.DataHoraPSql(DateTime.Now.Date, Tipo) + " " : "";
            // ORDER BY must stay the last text appended, because a clause added after it would
            // make the SQL invalid. The ordering also decides which row DadosOrcamento takes
            // first.
            condicao += " ORDER BY ORC.NRO_ORCAMENTO ";

            // Valor adds two correlated sums over the budget's requests, parts then services. Each
            // line is worth VAL_UNITARIO * QUANTIDADE minus its discount (null as 0), and each sum
            // defaults to 0. For example, parts 2 × 50 − 10 = 90 plus a service of 120 gives 210.
            // The inner joins drop budgets that lack an attendance, contact, salesperson or client
            // row. The creator and canceller users are left-joined and may be null.
            var sql = @" Select ORC.EMPRESA Empresa,
		                        ORC.REVENDA Revenda, 
		                        ORC.CONTATO Contato, 
		                        ORC.NRO_ORCAMENTO NroOrcamento, 
		                        ORC.DTA_ORCAMENTO DataOrcamento, 
		                        ORC.DTA_VALIDADE DataValidade, 
		                        ORC.SITUACAO Situacao, 
		                        ORC.DTA_INICIO_SERVICO DataInicioServico,
		                        ORC.DTA_FINAL_SERVICO DataFinalServico,
		                        ORC.OBSERVACAO Observacao,
		                        ORC.PER_DESCONTO_PECA PerDescontoPeca,
		                        ORC.DTA_INICIO DataInicio,
		                        ORC.DTA_FINAL DataFinal,
		                        ORC.VAL_DESCONTO_PECA ValDescontoPeca,
		                        ORC.VAL_DESCONTO_MO ValDescontoMo,
		                        ORC.PER_DESCONTO_MO PerDescontoMo,
		                        ORC.FRANQUIA Franquia,
		                        ORC.VAL_FRANQUIA ValFranquia,
		                        ORC.FORMA_PAGAMENTO FormaPagamento,
		                        COALESCE(ORC.APROVADO, 'N') Aprovado,                                 	                          
		                        ORC.CONTADOR_CUPOM_FISCAL ContadorCupomFiscal,
		                        ORC.NUMERO_COO NumeroCoo,
		                        ORC.GEROU_ORCAMENTO GerouOrcamento,
		                        ORC.APROVACAO Aprovacao,
		                        ORC.MOTIVO_VENDA_PERDIDA MotivoVendaPerdida,
		                        ORC.ORCAMENTO_ABERTURA_OS OrcamentoAberturaOs,
		                        ORC.MOTIVO_NAO_APROVACAO MotivoNaoAprovacao,
		                        ORC.SITUACAO_XENTRY SituacaoXentry,
		                        ORC.USUARIO Usuario,
		                        ORC.ORCAMENTO_ENVIADO_FORD OrcamentoEnviadoFord,
		                        ORC.VERSAO_ORCAMENTO_FORD VersaoOrcamentoFord,
		                        ORC.NRO_OS_ORIGEM NroOsOrigem,
		                        ORC.NRO_OS_ORIGEM ScaOrigemRec,
		                        ORC.DTA_RECUPERACAO DataRecuperacao,
		                        ORC.APROVADO_CLIENTE AprovadoCliente,
		                        ORC.DTA_APROVACAO DtaAprovacao,
		                        ATENDE.PLACA Placa, 
                                ATENDE.COD_FROTA CodFrota,
                                ATENDE.MODELO Modelo,
                                ATENDE.ANO_FABRICACAO AnoFabricacao,
                                ATENDE.ANO_MODELO AnoModelo,
		                        CONTATO.CLIENTE Cliente, 
		                        CONTATO.NRO_OS NroOs, 
		                        CLIENTE.NOME NomeCliente,
		                        FVE.NOME NomeVendedor, 
	                            COALESCE((SELECT SUM(VAL_UNITARIO * QUANTIDADE - COALESCE(VAL_DESCONTO,0)) 
				                          FROM OFI_PECA_SOLICITADA OPS
				                          INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = OPS.EMPRESA                       
											                             AND  SOL.REVENDA = OPS.REVENDA                       
											                             AND  SOL.CONTATO = OPS.CONTATO                       
											                             AND  SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
				                          WHERE SOL.EMPRESA = ORC.EMPRESA                       
				                           AND SOL.REVENDA = ORC.REVENDA                       
				                           AND SOL.CONTATO = ORC.CONTATO                       
				                           AND SOL.NRO_ORCAMENTO = ORC.NRO_ORCAMENTO ),0) +        
	                            COALESCE((SELECT SUM(VAL_UNITARIO * QUANTIDADE - COALESCE(VAL_DESCONTO,0)) 
				                          FROM OFI_SERVICO_SOLICITADO OPS
				                          INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = OPS.EMPRESA                       
											                             AND SOL.REVENDA = OPS.REVENDA                       
											                             AND SOL.CONTATO = OPS.CONTATO                       
											                             AND SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
				                          WHERE SOL.EMPRESA = ORC.EMPRESA                       
				                           AND SOL.REVENDA = ORC.REVENDA                       
				                           AND SOL.CONTATO = ORC.CONTATO                       
				                           AND SOL.NRO_ORCAMENTO = ORC.NRO_ORCAMENTO ),0) Valor,   
	                          (SELECT GM.DES_MOTIVO 
	                           FROM GER_MOTIVO GM                                   
	                           WHERE GM.EMPRESA = ORC.EMPRESA                                           
		                         AND GM.REVENDA = ORC.REVENDA                                           
		                         AND GM.MOTIVO  = ORC.MOTIVO_VENDA_PERDIDA) DesMotivo,                 
	                          (SELECT NA.DES_MOTIVO 
	                           FROM GER_MOTIVO NA                                   
	                           WHERE NA.EMPRESA = ORC.EMPRESA                                           
		                         AND NA.REVENDA = ORC.REVENDA                                           
		                         AND NA.MOTIVO  = ORC.MOTIVO_NAO_APROVACAO) DesMotivoNaoAprovacao,   
	                          US.USUARIO UsuarioCriou,                                                      
	                          US.NOME NomeUsuarioCriou,                                                      
	                          USC.USUARIO UsuarioCancelou,                                                  
	                          USC.NOME NomeUsuarioCancelou
                        from OFI_ORCAMENTO ORC                                                          
                        INNER JOIN OFI_ATENDIMENTO ATENDE ON (ATENDE.EMPRESA = ORC.EMPRESA 
								                          AND ATENDE.REVENDA = ORC.REVENDA 
								                          AND ATENDE.CONTATO = ORC.CONTATO)  
                        INNER JOIN CAC_CONTATO CONTATO ON (CONTATO.EMPRESA = ORC.EMPRESA 
								                       AND CONTATO.REVENDA = ORC.REVENDA 
								                       AND CONTATO.CONTATO = ORC.CONTATO)  
                        INNER JOIN FAT_VENDEDOR FVE ON (ATENDE.EMPRESA = FVE.EMPRESA 
							                        AND ATENDE.REVENDA = FVE.REVENDA 
							                        AND ATENDE.VENDEDOR = FVE.VENDEDOR)  
                        INNER JOIN FAT_CLIENTE CLIENTE ON (CLIENTE.CLIENTE = CONTATO.CLIENTE)  
                        left join GER_USUARIO US on (US.USUARIO = ORC.USUARIO)
                        left join GER_USUARIO USC on (USC.USUARIO = ORC.USUARIO_CANCELOU)
                        WHERE ATENDE.EMPRESA = :Empresa
                          and ATENDE.REVENDA = :Revenda " + condicao;

            // Names in the anonymous object must match the :name placeholders. Empresa and Revenda
            // are always bound because the base WHERE always uses them.
            var retorno = DbContext.ObterLista<OfiConsultaOrcamentoModel>(sql,
            new
            {
                filtro.Empresa,
                filtro.Revenda,
                filtro.Orcamento,
                filtro.Cliente,
                filtro.Placa,
                filtro.NroOs,
                filtro.Situacao,
                validaDepartamento = listaDepartamentos,
                validaMotivoVendaPerdida = listaMotivoVendaPerdida,
                validaMotivoNaoAprovacao = listaMotivoNaoAprovacao
            },
             dbTransaction
            );

            return retorno;
            
        }
        /// <summary>
        /// Runs Procurar with the same filter and keeps its first row, ordered by budget number. It
        /// then uses that row's Contato and NroOrcamento for every child list, and all lookups
        /// share the caller's transaction when one is given.
        /// </summary>
        public DadosConsultaOrcamentoModel DadosOrcamento(FiltroConsultaOrcamentoModel filtro, IDbTransaction dbTransaction = null)
        {
            var retorno = new DadosConsultaOrcamentoModel()
            {
                DadosOrcamento = this.Procurar(filtro, dbTransaction).FirstOrDefault(),
            };

            string Marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda);

            // Cancel is allowed when the budget has no service order (NroOs 0) or the brand
            // matches "TOYO", its Situacao is below 8, and the user holds permission 127. For
            // example, NroOs 0 with Situacao 3 and the permission gives true, while Situacao 8
            // gives false.
            retorno.LiberaBotaoCancelar = (retorno.DadosOrcamento.NroOs == 0 || Marca.VerificaMarca("TOYO")) && retorno.DadosOrcamento.Situacao < 8 && new FuncoesGerais().PermissaoFuncao(filtro.Usuario, 127);
            retorno.ListaSolicitacoes = new OfiSolicitacaoModulo().ListaSolicitacaoOrcamento(filtro.Empresa, filtro.Revenda, retorno.DadosOrcamento.Contato, retorno.DadosOrcamento.NroOrcamento, dbTransaction);
            // Both part lists call the same method and differ only in the operator passed with the
            // value 1: '=' fills the selected list and '>' fills the committed list.
            retorno.ListaPecasSelecionadas = new OfiPecaSolicitadaModulo().ListaPecaSolicitadaOrcamento(filtro.Empresa, filtro.Revenda, retorno.DadosOrcamento.Contato, retorno.DadosOrcamento.NroOrcamento, '=', 1, dbTransaction);
            retorno.ListaPecasComprometidas = new OfiPecaSolicitadaModulo().ListaPecaSolicitadaOrcamento(filtro.Empresa, filtro.Revenda, retorno.DadosOrcamento.Contato, retorno.DadosOrcamento.NroOrcamento, '>', 1, dbTransaction);
            retorno.ListaItensNaoAprovados = new OfiServicoOrcamentoModulo().ListaServicoPecaOrcamento(filtro.Empresa, filtro.Revenda, retorno.DadosOrcamento.Contato, retorno.DadosOrcamento.NroOrcamento, dbTransaction);

            return retorno;
        }

        /// <summary>
        /// Sends an SMS of type 'O' that carries the budget number as its tag text. Returns true
        /// whenever it does not throw. A client who refuses SMS, or who lacks phone data, is
        /// reported with PreconditionFailed (412).
        /// </summary>
        public bool EnviarSms(EnviarSmsConsultaOrcamentoModel filtro)
        {
            int CodPais = 0;
            int Ddd = 0;
            int Celular = 0;

            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // SMSCliente answers whether the client accepts SMS and fills the country code, DDD
            // and mobile through out parameters, which are checked next.
            bool clienteUsaSms = funcoesGerais.SMSCliente(filtro.Empresa, filtro.Revenda, filtro.Cliente, out CodPais, out Ddd, out Celular);

            if (clienteUsaSms)
            {
                // A zero DDD or mobile stops the send before any contact is generated. The country
                // code is not checked.
                if (Ddd == 0 || Celular == 0)
                {
                    throw new BeltaroException("Cliente não possui DDD ou Celular cadastrado.", null, (int)HttpStatusCode.PreconditionFailed);
                }
                // Perguntar is always true here, and the caller's RespondeuPergunta is forwarded
                // unchanged to GeraContatoSms.
                var geraContatoSmsModel = new GeraContatoSmsModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    Cliente = filtro.Cliente,
                    UsuarioLogado = filtro.Usuario,
                    CodPais = CodPais,
                    Ddd = Ddd,
                    Celular = Celular,
                    TipoSms = 'O',
                    TextoTag = filtro.Orcamento.ToString(),
                    Perguntar = true,
                    RespondeuPergunta = filtro.RespondeuPergunta

                };

                funcoesGerais.GeraContatoSms(geraContatoSmsModel);
            }
            else
            {
                throw new BeltaroException("Cliente não aceita o envio de mensagens SMS.", null, (int)HttpStatusCode.PreconditionFailed);
            }

            return true;
        }

        
    }
}
