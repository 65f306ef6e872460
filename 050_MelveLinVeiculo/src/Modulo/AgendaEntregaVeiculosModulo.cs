/*
 * Builds and runs the SQL behind the vehicle delivery schedule screen. It lists scheduled
 * deliveries, lists proposals that still lack a schedule, suggests the next free delivery day,
 * validates and writes a schedule, deletes one, and confirms a delivery. Listing goes from
 * BuscarAgendaEntregaVeiculos to BuscaAgendaEntrega, which returns SQL text plus parameters, then
 * to DbContext; ExportarToCsv and PrimeiroNome reshape the rows. Editing goes Selecionar, which
 * uses AbreTabelas and ProximoDiaValido, then BotaoOkClick, which validates and hands its
 * transaction to GravaAgenda. GravaAgenda writes VEI_AGENDA_ENTREGA, the follow-up sheet and the
 * contact records, and commits only a transaction it opened itself. ConfirmarEntrega wraps its
 * transactional overload in the same way, and every query goes through the DbContext given to the
 * constructor.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using static MelveLin.DTO.Models.Veiculo.AgendaEntregaVeiculosModel;
using static MelveLin.DTO.Models.Veiculo.ConfirmarEntregaRequest;
using static MelveLin.DTO.Models.Veiculo.InserirOkModel;
using static MelveLin.DTO.Models.Veiculo.AgendaEntregaVeiculosOpcoes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Veiculo.CicloVida;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using Dapper;
using MelveLin.Fabrica.Renault.Modulo;
using Microsoft.AspNetCore.Html;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using MelveLin.DTO.Models.Geral;
using MelveLin.Seguranca;
using MelveLin.Seguranca.Interfaces;
using RestSharp;
using RestSharp.Extensions;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Module for the delivery schedule screen. It inherits its DbContext from BaseModulo, and each
    /// public method builds its SQL as text with named parameters prefixed by a colon.
    /// </summary>
    public class AgendaEntregaVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Used only by InicializaTela for permission checks. Other methods create their own
        /// FuncoesGerais with no arguments, so those instances are not built from this module's
        /// DbContext.
        /// </summary>
        FuncoesGerais funcoesGerais { get; set; }
        /// <summary>
        /// Supplies the financing-integration data read in InicializaTela. It is created from the
        /// same DbContext as the module.
        /// </summary>
        GerRevendaModulo gerRevendaModulo { get; set; }
        /// <summary>
        /// Passes null to the main constructor, so the base class decides which context DbContext
        /// ends up holding.
        /// </summary>
        public AgendaEntregaVeiculosModulo() : this(null) { }
        public AgendaEntregaVeiculosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The helpers are created after base(dbContext) has run and read the inherited
            // DbContext property rather than the raw argument, so they share whatever context the
            // base class settled on.
            funcoesGerais = new FuncoesGerais(DbContext);
            gerRevendaModulo = new GerRevendaModulo(DbContext);
        }

        #region Métodos privados
        /// <summary>
        /// Faz a consulta básica da tela de agenda entrega
        /// </summary>
        /// <param name="model"></param>
        /// <param name="novoUsado"></param>
        /// <returns></returns>
        internal (string consulta, object parametro) BuscaAgendaEntrega(AgendaEntregaVeiculosModel model, object paramters, out string novoUsado)
        {
            // Returns a query made of two SELECTs over VEI_AGENDA_ENTREGA, aliased AGE and AGN,
            // joined by UNION, together with the parameter object to run it with. novoUsado is
            // cleared first and gets a letter only when model.NovoUsado matches Motivos.Novo or
            // Motivos.Usado. The caller runs the query.
            novoUsado = null;
            // The two new/used filters are built together but are appended to their halves only in
            // the date-window branch further down.
            string filtroNovoUsadoPrimeiraParte = string.Empty, filtroNovoUsadoSegundaParte = string.Empty;
            string sql = string.Empty;
            string sqlSegundaParte = string.Empty;
            string sqlUnion = string.Empty;
            // Every member of the caller's anonymous object becomes a named parameter, even
            // members the SQL never references. The ExpandoObject form lets
            // CNPUtils.GetSqlInClauseEmpresaRevenda add its own entries later.
            ExpandoObject parametroSQL = paramters.GetExpandibleObject();

            if (model.NovoUsado != null)
            {
                // Desconsiderando os que não foram marcados e o que vem é o que foi marcado.
                switch (model.NovoUsado)
                {
                    // Only these two enum values map to a letter. The same letter goes into both
                    // halves' subqueries, so the two halves always filter on the same value.
                    case (int)Motivos.Novo:
                        novoUsado = "N";
                        break;
                    case (int)Motivos.Usado:
                        novoUsado = "U";
                        break;
                    default:
                        break;
                }

                #region SQL Primeira parte
                // Correlated subquery on the vehicle row of each schedule entry, bound to the AGE
                // alias of the first half. The letter comes only from the switch above and is
                // written into the text, not bound.
                filtroNovoUsadoPrimeiraParte =
    @$"
 AND (SELECT vv.NOVO_USADO FROM VEI_VEICULO vv
                                   WHERE vv.EMPRESA = AGE.EMPRESA
                                     AND vv.VEICULO = AGE.VEICULO) = '{novoUsado}'"
                ;
                #endregion

                #region SQL Segunda parte
                // Same filter for the second half, correlated on AGN so that it refers to that
                // half's FROM alias instead of AGE.
                filtroNovoUsadoSegundaParte =
    @$"
 AND (SELECT vv.NOVO_USADO FROM VEI_VEICULO vv
                                    WHERE vv.EMPRESA = AGN.EMPRESA
                                      AND vv.VEICULO = AGN.VEICULO) = '{novoUsado}'"
                ;
                #endregion
            }

            #region Campos comuns SQL (Primeira e segunda parte)
            // Column aliases match property names of AgendaEntregaVeiculosResultadoModel, so the
            // mapper fills them by name. UNION pairs columns by position, so the second half must
            // list the same columns in the same order; adding a column here means adding it there
            // too.
            sql =
    $@"
 select (select A.LOCALIZACAO 
                                  from VEI_VEICULO A 
                                  where A.EMPRESA = AGE.EMPRESA and 
                                        A.VEICULO = AGE.VEICULO) LOCALIZACAO";
            // COALESCE takes NOVO_USADO from the stock vehicle and falls back to the proposal
            // vehicle when VEI has no row; the model join uses the same fallback.
            // ChecklistEmAberto counts items with STATUS 'N', and NULLIF turns a count of zero
            // into NULL, so schedules without open items show nothing.
            sql += $@"
 ,AGE.EMPRESA AS Empresa 
				                ,AGE.REVENDA AS Revenda 
				                ,AGE.USUARIO  AS Usuario          
				                ,AGE.DTA_ENTREGA_PREVISTA AS DataHoraPrevista 
                                ,AGE.PROPOSTA Proposta
				                ,AGE.Situacao
                                ,AGE.DTA_ENTREGA_REAL DataHoraEntrega
                                ,AGE.OBSERVACAO Observacao
                                ,AGE.EMPRESA_ENTREGA EmpresaEntrega
                                ,AGE.REVENDA_ENTREGA RevendaEntrega
                                ,AGE.DTA_CONFIRMACAO_ENTREGA DataConfirmacaoEntrega
                                ,AGE.DTA_ENTREGA_PREVISTA_ORI DataHoraPrevistaOriginal
                                ,U.LOGIN ResponsavelEntrega
                                ,OFS.CHASSI Chassi
                                ,COALESCE(VEI.NOVO_USADO, VPV.NOVO_USADO) NovoUsado
				                ,VM.Modelo
                                ,AGE.VEICULO Veiculo
				                ,VPV.ANO_FABRICA AnoFabrica
                                ,VPV.ANO_MODELO AnoModelo
                                ,VM.DES_MODELO DescricaoVeiculo
                                ,NULLIF(OFS.PLACA, '') Placa
				                ,CAC.CONTATO Contato
                                ,CAC.CLIENTE Cliente
                                ,CLI.NOME ClienteAbreviado
                                ,CLI.E_MAIL_CASA EmailCasa
                                ,CLI.E_MAIL_TRABALHO EmailTrabalho
				                ,CAC.DDD_1 DddTelefone
				                ,CAC.TELEFONE_1 Telefone
				                ,CAC.DDD_2 DddCelular
				                ,CAC.TELEFONE_2 Celular
                                ,FPF.DDD_COMERCIAL DddTelefoneComercial
                                ,FPF.TELEFONE_COMERCIAL TelefoneComercial
                                ,COR.Cor
                                ,COR.Des_Cor DescCor
                                ,AGE.TIPO_VENDA TipoVenda
				                ,VC.Des_Combustivel Combustivel
                                ,(SELECT NULLIF(COUNT(CHE.STATUS), 0)
                                        FROM VEI_PROPOSTA_CHECK_LIST CHE
                                        WHERE CHE.EMPRESA = AGE.EMPRESA
                                        AND CHE.REVENDA = AGE.REVENDA
                                        AND CHE.PROPOSTA = AGE.PROPOSTA
                                        AND CHE.STATUS = 'N') AS ChecklistEmAberto
				                ,U.Usuario CodVendedor";
            // A null ExibirVendedor counts as false. When it is true, Vendedor is the seller's
            // name with a fallback to the login. When it is false, both columns carry the login.
            // Either way two columns are added, which keeps both halves the same width.
            if (model.ExibirVendedor.GetValueOrDefault(false))
            {
                sql += $@"
,COALESCE(VEN.NOME, U.LOGIN) Vendedor";

                sql += $@"
,VEN.NOME NomeVendedor";
            }
            else
            {
                sql += $@"
, U.LOGIN Vendedor ";

                sql += $@"
,U.LOGIN NomeVendedor";
            }

            // LibPortaria comes from the PortariaLiberada derived table below. It is NULL when
            // that table has no row for the schedule's empresa, revenda and proposal.
            sql += @"
,PortariaLiberada.LibPortaria";

            // Every join is LEFT, so a schedule row survives a missing vehicle, proposal, contact,
            // client or seller and those fields come back NULL. PortariaLiberada is limited to
            // :Empresa and :Revenda even when the WHERE clause widens to several pairs, so rows
            // from other pairs get a NULL LibPortaria. Its CASE gives 0 when neither a portaria
            // situation nor a scheduled date exists, or when the situation is 'N', and 1
            // otherwise. For example, a NULL situation with a scheduled date gives 1.
            sql += @"
 From VEI_AGENDA_ENTREGA AGE 
 LEFT JOIN GER_USUARIO U ON(U.USUARIO = AGE.USUARIO)
 LEFT JOIN VEI_VEICULO VEI ON(VEI.EMPRESA = AGE.EMPRESA AND VEI.VEICULO = AGE.VEICULO)
 LEFT JOIN VEI_PROPOSTA_VEICULO VPV ON(VPV.EMPRESA = AGE.EMPRESA AND VPV.REVENDA = AGE.REVENDA AND VPV.PROPOSTA = AGE.PROPOSTA)
 LEFT JOIN VEI_MODELO VM ON(VM.EMPRESA = AGE.EMPRESA AND VM.MODELO = COALESCE(VEI.MODELO, VPV.MODELO))
 LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON(OFS.CHASSI = VEI.CHASSI)
 LEFT JOIN VEI_PROPOSTA PRO ON(PRO.EMPRESA = AGE.EMPRESA AND PRO.REVENDA = AGE.REVENDA AND PRO.PROPOSTA = AGE.PROPOSTA)
 LEFT JOIN CAC_CONTATO CAC ON(CAC.EMPRESA = AGE.EMPRESA AND CAC.REVENDA = PRO.REVENDA AND CAC.CONTATO = PRO.CONTATO)
 LEFT JOIN FAT_VENDEDOR VEN ON(VEN.EMPRESA = AGE.EMPRESA AND VEN.REVENDA = PRO.REVENDA AND VEN.VENDEDOR = PRO.VENDEDOR) 
 LEFT JOIN FAT_CLIENTE CLI ON CLI.CLIENTE = CAC.CLIENTE 
 LEFT JOIN VEI_COR Cor ON (Cor.COR = VEI.COR)
 LEFT JOIN FAT_PESSOA_FISICA FPF ON CLI.CLIENTE = FPF.CLIENTE
 LEFT JOIN VEI_COMBUSTIVEL VC ON(VC.Combustivel = VPV.Combustivel)
LEFT JOIN (
                                        SELECT distinct GP.Situacao, ENT.DTA_ENTREGA_PREVISTA DtaEntregaPrevista,ENT.Proposta,vp.EMPRESA,vp.REVENDA, 
                                         CASE 
                                         WHEN GP.SITUACAO is null and ENT.DTA_ENTREGA_PREVISTA is null THEN 
                                            0
                                         WHEN GP.SITUACAO = 'N' THEN
                                           0
                                         WHEN GP.SITUACAO = 'N' and ENT.DTA_ENTREGA_PREVISTA is not null THEN 
                                           0
                                         else
                                           1
                                         END as LibPortaria
                                         FROM VEI_PROPOSTA VP
                                         LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (    VP.EMPRESA = FMC.EMPRESA 
                                                                               AND VP.REVENDA = FMC.REVENDA
                                                                               AND VP.CONTATO = FMC.CONTATO)
                                         LEFT JOIN GER_PORTARIA GP ON (    FMC.EMPRESA = GP.EMPRESA 
                                                                        AND FMC.REVENDA = GP.REVENDA
                                                                        AND FMC.FATOPERACAO = GP.OPERACAO)
                                         LEFT OUTER JOIN VEI_AGENDA_ENTREGA ENT ON (     ENT.EMPRESA = VP.EMPRESA
                                                                                     AND ENT.REVENDA  = VP.REVENDA
                                                                                     AND ENT.PROPOSTA = VP.PROPOSTA)
                                         WHERE vp.EMPRESA = :Empresa AND vp.REVENDA = :Revenda
                                    ) PortariaLiberada 
                                    on (AGE.Empresa = PortariaLiberada.Empresa and
                                        AGE.Revenda = PortariaLiberada.Revenda and
                                        AGE.Proposta = PortariaLiberada.Proposta)";

            // A single empresa/revenda pair is used only when TodaEmpresa is false or null and
            // EmpresaRevenda is empty. Otherwise CNPUtils builds the condition from the
            // EmpresaRevenda text and returns a parameter object that replaces the current one.
            if (!model.TodaEmpresa.GetValueOrDefault(false) && string.IsNullOrEmpty(model.EmpresaRevenda))
            {
                sql += @"
Where AGE.EMPRESA = :Empresa 
                           and AGE.REVENDA = :Revenda ";
            }
            else
            {
                SqlEmpresaRevendaResult sqlEmpRev = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    model.EmpresaRevenda, "AGE.EMPRESA", "AGE.REVENDA", parametroSQL);

                sql += $@"
 where {sqlEmpRev.Command}";

                // Reassigning here matters because the second half passes this object to the same
                // helper, so the entries for both halves accumulate in one parameter set.
                parametroSQL = sqlEmpRev.Parameter;
            }

            // A vehicle code replaces the date window. :DataInicio and :DataFim stay bound but
            // unused, and the new/used filter is not applied on this path.
            if (!string.IsNullOrEmpty(model.CodigoVeiculo))
            {
                sql +=
                    $@"
 and AGE.VEICULO = :CodigoVeiculo ";
            }
            else
            {
                // BETWEEN includes both ends. The caller passes DataFim as midnight of the day
                // after the chosen end, so a schedule stored at exactly that midnight also
                // matches.
                sql +=
                    $@"
 and AGE.DTA_ENTREGA_PREVISTA between :DataInicio and :DataFim ";

                // Both checks must pass, so null, zero and negative values add no new/used filter.
                if (model.NovoUsado != null)
                {
                    if (model.NovoUsado.GetValueOrDefault(0) > 0)
                    {
                        sql += $@"
{filtroNovoUsadoPrimeiraParte}";
                    }
                }
            }

            // Vendedor must not be null. An empty list, or a first element that is an empty
            // string, means no seller filter. The whole list is bound to :Vendedor, and the extra
            // equalities repeat the conditions of the PRO join.
            if (model.Vendedor.Count > 0 && model.Vendedor[0] != string.Empty)
            {
                sql += @$"
 and PRO.VENDEDOR in (:Vendedor) 
 and AGE.EMPRESA = PRO.EMPRESA 
 and AGE.REVENDA = PRO.REVENDA 
 and AGE.PROPOSTA = PRO.PROPOSTA ";
            }

            #region
            // TipoPessoa is compared as a nullable, so null matches neither branch and adds
            // nothing. Filtering on CLI.FISJUR drops rows whose client join found nothing, because
            // NULL equals neither 'F' nor 'J'.
            if (model.TipoPessoa == (int)TipoPessoa.Fisica)
            {
                sql +=
            $@"
 AND (CLI.FISJUR = 'F') ";
            }
            else if (model.TipoPessoa == (int)TipoPessoa.Juridica)
            {
                sql +=
            $@"
 AND (CLI.FISJUR = 'J') ";
            }
            #endregion

            // When the seller filter has already tied AGE to PRO, only the conditions tying the
            // contact to the proposal are added. Otherwise both sets are added together with the
            // department list.
            if (model.Departamento.Count > 0 && model.Departamento[0] != string.Empty)
            {
                if (model.Vendedor.Count > 0 && model.Vendedor[0] != string.Empty)
                {
                    sql += @$"
 and CAC.DEPARTAMENTO in  (:Departamento) 
 and CAC.EMPRESA = PRO.EMPRESA 
 and CAC.REVENDA = PRO.REVENDA 
 and CAC.CONTATO  = PRO.CONTATO ";
                }
                else
                {
                    sql += @$"
 and CAC.DEPARTAMENTO in (:Departamento)
 and AGE.EMPRESA = PRO.EMPRESA 
 and AGE.REVENDA = PRO.REVENDA 
 and AGE.PROPOSTA = PRO.PROPOSTA 
 and CAC.EMPRESA = PRO.EMPRESA 
 and CAC.REVENDA = PRO.REVENDA 
 and CAC.CONTATO  = PRO.CONTATO ";
                }
            }

            // Keeps only schedules whose proposal has at least one checklist item with STATUS 'N'.
            // This is the same count shown as ChecklistEmAberto, tested for being above zero.
            if (model.SomenteChecklistEmAberto.GetValueOrDefault(false))
            {
                sql +=
@"
    and (select COUNT(*)   from vei_proposta_check_list CHE 
                           where AGE.EMPRESA = CHE.EMPRESA       
                           and AGE.REVENDA = CHE.REVENDA     
                           and AGE.PROPOSTA = CHE.PROPOSTA  
                           and CHE.STATUS = 'N') > 0   ";
            }

            // A schedule counts as not delivered while DTA_ENTREGA_REAL is empty.
            if (model.SomenteVeiculosNaoEntregues.GetValueOrDefault(false))
            {
                sql +=
$@"
   and AGE.DTA_ENTREGA_REAL is null ";
            }
            #endregion

            // UNION, not UNION ALL, so a row that comes out identical from both halves, or twice
            // from one half, is returned once.
            sqlUnion = 
$@"
 union ";

            #region SQL segunda parte
            // The second half mirrors the first with the AGN alias. Its filters are appended in a
            // slightly different order, but the WHERE clause ends up with the same conditions.
            sqlSegundaParte = 
$@"
 select (select A.LOCALIZACAO from VEI_VEICULO A 
           where A.EMPRESA = AGN.EMPRESA 
             and A.VEICULO = AGN.VEICULO) Localizacao 
,AGN.EMPRESA AS Empresa 
,AGN.REVENDA AS Revenda ";
            sqlSegundaParte += $@"
 
                            , AGN.USUARIO AS Usuario
				            , AGN.DTA_ENTREGA_PREVISTA AS DataHoraPrevista
                            , AGN.PROPOSTA Proposta
                            , AGN.Situacao
                            , AGN.DTA_ENTREGA_REAL DataHoraEntrega
                            , AGN.OBSERVACAO Observacao
                            , AGN.EMPRESA_ENTREGA EmpresaEntrega
                            , AGN.REVENDA_ENTREGA RevendaEntrega
                            , AGN.DTA_CONFIRMACAO_ENTREGA DataConfirmacaoEntrega
                            , AGN.DTA_ENTREGA_PREVISTA_ORI DataHoraPrevistaOriginal
                            , U.LOGIN ResponsavelEntrega
                            , OFS.CHASSI Chassi
                            , COALESCE(VEI.NOVO_USADO, VPV.NOVO_USADO) NovoUsado
				            , VM.Modelo
                            , AGN.VEICULO Veiculo
                            , VPV.ANO_FABRICA AnoFabrica
                            , VPV.ANO_MODELO AnoModelo
                            , VM.DES_MODELO DescricaoVeiculo
                            , NULLIF(OFS.PLACA, '') Placa
				            , CAC.CONTATO Contato
                            , CAC.CLIENTE Cliente
                            , CLI.NOME ClienteAbreviado
                            , CLI.E_MAIL_CASA EmailCasa
                            , CLI.E_MAIL_TRABALHO EmailTrabalho
                            , CAC.DDD_1 DddTelefone
                            , CAC.TELEFONE_1 Telefone
                            , CAC.DDD_2 DddCelular
                            , CAC.TELEFONE_2 Celular
                            , FPF.DDD_COMERCIAL DddTelefoneComercial
                            , FPF.TELEFONE_COMERCIAL TelefoneComercial
                            , COR.Cor
                            , COR.Des_Cor DescCor
                            , AGN.TIPO_VENDA TipoVenda
                            , VC.Des_Combustivel Combustivel
                            , (SELECT NULLIF(COUNT(CHE.STATUS), 0)
                                    FROM VEI_PROPOSTA_CHECK_LIST CHE
                                    WHERE CHE.EMPRESA = AGN.EMPRESA
                                    AND CHE.REVENDA = AGN.REVENDA
                                    AND CHE.PROPOSTA = AGN.PROPOSTA
                                    AND CHE.STATUS = 'N') AS ChecklistEmAberto
                            , U.Usuario CodVendedor";
            if (model.ExibirVendedor.GetValueOrDefault(false))
            {
                // There is no leading newline on these two pieces. The text before them ends with
                // a column alias, so the comma alone keeps the select list valid.
                sqlSegundaParte += $@",COALESCE(VEN.NOME, U.LOGIN) Vendedor";

                sqlSegundaParte += $@",VEN.Nome NomeVendedor ";
            }
            else
            {
                sqlSegundaParte += $@"
, U.LOGIN Vendedor ";
                sqlSegundaParte += $@"
,U.LOGIN NomeVendedor ";
            }

            sqlSegundaParte += @"
,PortariaLiberada.LibPortaria";

            sqlSegundaParte +=
$@"
 from VEI_AGENDA_ENTREGA AGN 
 LEFT JOIN GER_USUARIO U ON(U.USUARIO = AGN.USUARIO)
 LEFT JOIN VEI_VEICULO VEI ON(VEI.EMPRESA = AGN.EMPRESA AND VEI.VEICULO = AGN.VEICULO)
 LEFT JOIN VEI_PROPOSTA_VEICULO VPV ON(VPV.EMPRESA = AGN.EMPRESA AND VPV.REVENDA = AGN.REVENDA AND VPV.PROPOSTA = AGN.PROPOSTA)
 LEFT JOIN VEI_MODELO VM ON(VM.EMPRESA = AGN.EMPRESA AND VM.MODELO = COALESCE(VEI.MODELO, VPV.MODELO))
 LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON(OFS.CHASSI = VEI.CHASSI)
 LEFT JOIN VEI_PROPOSTA PRO ON(PRO.EMPRESA = AGN.EMPRESA AND PRO.REVENDA = AGN.REVENDA AND PRO.PROPOSTA = AGN.PROPOSTA)
 LEFT JOIN CAC_CONTATO CAC ON(CAC.EMPRESA = AGN.EMPRESA AND CAC.REVENDA = PRO.REVENDA AND CAC.CONTATO = PRO.CONTATO)
 LEFT JOIN FAT_VENDEDOR VEN ON(VEN.EMPRESA = AGN.EMPRESA AND VEN.REVENDA = PRO.REVENDA AND VEN.VENDEDOR = PRO.VENDEDOR) 
 LEFT JOIN FAT_CLIENTE Cli ON Cli.CLIENTE = CAC.CLIENTE 
 LEFT JOIN FAT_PESSOA_FISICA FPF ON CLI.CLIENTE = FPF.CLIENTE
 LEFT JOIN VEI_COR Cor ON (Cor.COR = VEI.COR)
 LEFT JOIN VEI_COMBUSTIVEL VC ON(VC.Combustivel = VPV.Combustivel)
LEFT JOIN (
                                        SELECT distinct GP.Situacao, ENT.DTA_ENTREGA_PREVISTA DtaEntregaPrevista,ENT.Proposta,vp.EMPRESA,vp.REVENDA, case 
                                         WHEN GP.SITUACAO is null and ENT.DTA_ENTREGA_PREVISTA is null THEN 
                                            0
                                         WHEN GP.SITUACAO = 'N' THEN
                                           0
                                         WHEN GP.SITUACAO = 'N' and ENT.DTA_ENTREGA_PREVISTA is not null THEN 
                                           0
                                         else
                                           1
                                         END as LibPortaria
                                         FROM VEI_PROPOSTA VP
                                         LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (    VP.EMPRESA = FMC.EMPRESA 
                                                                               AND VP.REVENDA = FMC.REVENDA
                                                                               AND VP.CONTATO = FMC.CONTATO)
                                         LEFT JOIN GER_PORTARIA GP ON (    FMC.EMPRESA = GP.EMPRESA 
                                                                        AND FMC.REVENDA = GP.REVENDA
                                                                        AND FMC.FATOPERACAO = GP.OPERACAO)
                                         LEFT OUTER JOIN VEI_AGENDA_ENTREGA ENT ON (     ENT.EMPRESA = VP.EMPRESA
                                                                                     AND ENT.REVENDA  = VP.REVENDA
                                                                                     AND ENT.PROPOSTA = VP.PROPOSTA)
                                         WHERE vp.EMPRESA = :Empresa AND vp.REVENDA = :Revenda
                                    ) PortariaLiberada 
                                    on (AGN.Empresa = PortariaLiberada.Empresa and
                                        AGN.Revenda = PortariaLiberada.Revenda and
                                        AGN.Proposta = PortariaLiberada.Proposta)";

            if (!model.TodaEmpresa.GetValueOrDefault(false) && string.IsNullOrEmpty(model.EmpresaRevenda))
            {
                sqlSegundaParte += @"
Where AGN.EMPRESA = :Empresa 
                           and AGN.REVENDA = :Revenda ";
            }
            else
            {
                // Receives the parameter object already returned for the first half, so this call
                // adds to it rather than starting again.
                SqlEmpresaRevendaResult sqlEmpRev = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    model.EmpresaRevenda, "AGN.EMPRESA", "AGN.REVENDA", parametroSQL);

                sqlSegundaParte += $@"
 where {sqlEmpRev.Command}";

                parametroSQL = sqlEmpRev.Parameter;
            }

            #region
            // GetValueOrDefault(0) gives the same outcome as the first half's nullable comparison,
            // because 0 is treated as neither person type here.
            if (model.TipoPessoa.GetValueOrDefault(0) == (int)TipoPessoa.Fisica)
            {
                sqlSegundaParte +=
            $@"
 AND (CLI.FISJUR = 'F') ";
            }
            else if (model.TipoPessoa.GetValueOrDefault(0) == (int)TipoPessoa.Juridica)
            {
                sqlSegundaParte +=
            $@"
 AND  (CLI.FISJUR = 'J') ";
            }
            #endregion

            if (!string.IsNullOrEmpty(model.CodigoVeiculo))
            {
                sqlSegundaParte +=
$@"
   and AGN.VEICULO = :CodigoVeiculo";
            }
            else
            {
                sqlSegundaParte +=
$@"
 and AGN.DTA_ENTREGA_PREVISTA between :DataInicio AND :DataFim ";

                if (model.NovoUsado != null)
                {
                    if (model.NovoUsado.GetValueOrDefault(0) > 0)
                    {
                        sqlSegundaParte += $@"
{filtroNovoUsadoSegundaParte}";
                    }
                }
            }

            if (model.Vendedor.Count > 0 && model.Vendedor[0] != string.Empty)
            {
                sqlSegundaParte +=
$@"
 and PRO.VENDEDOR in (:Vendedor) 
 and AGN.EMPRESA = PRO.EMPRESA 
 and AGN.REVENDA = PRO.REVENDA 
 and AGN.PROPOSTA = PRO.PROPOSTA ";
            }

            if (model.Departamento.Count > 0 && model.Departamento[0] != string.Empty)
            {
                if (model.Vendedor.Count > 0 && model.Vendedor[0] != string.Empty)
                {
                    sqlSegundaParte +=
$@"
 and CAC.DEPARTAMENTO in  (:Departamento) 
    and CAC.EMPRESA = PRO.EMPRESA
    and CAC.REVENDA = PRO.REVENDA
    and CAC.CONTATO  = PRO.CONTATO ";
                }
                else
                {
                    sqlSegundaParte +=
$@"
 and CAC.DEPARTAMENTO in  (:Departamento) 
    and AGN.EMPRESA = PRO.EMPRESA 
    and AGN.REVENDA = PRO.REVENDA 
    and AGN.PROPOSTA = PRO.PROPOSTA 
    and CAC.EMPRESA = PRO.EMPRESA 
    and CAC.REVENDA = PRO.REVENDA 
    and CAC.CONTATO  = PRO.CONTATO ";
                }
            }

            if (model.SomenteChecklistEmAberto.GetValueOrDefault(false))
            {
                sqlSegundaParte +=
@"
    and (select COUNT(*)   from vei_proposta_check_list CHE 
                           where AGN.EMPRESA = CHE.EMPRESA       
                           and AGN.REVENDA = CHE.REVENDA     
                           and AGN.PROPOSTA = CHE.PROPOSTA  
                           and CHE.STATUS = 'N') > 0   ";
            }

            if (model.SomenteVeiculosNaoEntregues.GetValueOrDefault(false))
            {
                sqlSegundaParte +=
$@"
 and AGN.DTA_ENTREGA_REAL is null ";
            }

            // ORDER BY 5 sorts the whole union by its fifth column, DataHoraPrevista, because an
            // ORDER BY after a UNION applies to the combined result. Inserting a column before it
            // would change the sort key.
            sqlSegundaParte += @"
 ORDER BY 5 ";
            #endregion

            // The three pieces are concatenated in order, so the ORDER BY at the end of the second
            // half governs both halves.
            return (sql + sqlUnion + sqlSegundaParte, parametroSQL);
        }
        #endregion

        /// <summary>
        /// Busca a agenda de entregas
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AgendaEntregaVeiculosResultadoModel> BuscarAgendaEntregaVeiculos(AgendaEntregaVeiculosModel model)
        {
            // DataInicio and DataFim must have values, since .Value throws otherwise. The end
            // moves to the following midnight so the whole last day is included: a search from day
            // D to day D covers D 00:00 up to D+1 00:00.
            DateTime? dataInicio = model.DataInicio.Value.Date;
            DateTime? dataFim = model.DataFim.Value.Date.AddDays(1);

            // This is still null when the anonymous object below is built, so CodigoVenda is bound
            // as null. The out argument only receives the letter after the call returns.
            string novoUsado = null;

            // All filter values travel in one anonymous object. BuscaAgendaEntrega turns it into
            // the parameter set and may add entries for empresa/revenda lists.
            var (sql, parametroSQL) = this.BuscaAgendaEntrega(model,
                              new
                              {
                                  model.Empresa,
                                  model.Revenda,
                                  Usuario = model.UsuarioLogado,
                                  DataInicio = dataInicio.Value,
                                  DataFim = dataFim.Value,
                                  CodigoVenda = novoUsado,
                                  model.CodigoVeiculo,
                                  model.TipoPessoa,
                                  model.TodaEmpresa,
                                  model.Vendedor,
                                  model.EmpresaRevenda,
                                  model.Departamento,
                                  model.SomenteChecklistEmAberto,
                                  model.SomenteVeiculosNaoEntregues,
                                  model.ExibirVendedor,
                                  NomeVendedor = model.NomeVendedor,
                                  ClienteAbreviado = model.NomeCliente,
                              }, out novoUsado);

            // Runs the union query. The rows arrive already ordered by scheduled date and time.
            List<AgendaEntregaVeiculosResultadoModel> lAgendaEntregaVeiculosModels = DbContext.ObterLista<AgendaEntregaVeiculosResultadoModel>(sql, parametroSQL);
            int sequencia = 0;

            // The list is returned as it is, even when null, so callers such as ExportarToCsv rely
            // on it not being null.
            if (lAgendaEntregaVeiculosModels != null)
            {
                lAgendaEntregaVeiculosModels.ForEach(x =>
                {
                    // Prefix increment numbers the rows 1, 2, 3… in result order, so the first row
                    // gets 1, not 0.
                    x.Sequencia = ++sequencia;

                    // The NomeVendedor and NomeCliente fields in the search model are option
                    // codes, not names. The Reduzido option shortens the already loaded text with
                    // PrimeiroNome after the query has run.
                    if (model.NomeVendedor == (int)NomeVendedor.Reduzido)
                    {
                        x.NomeVendedor = PrimeiroNome(x.NomeVendedor);
                    }

                    if(model.NomeCliente == (int)NomeCliente.Reduzido)
                    {
                        x.ClienteAbreviado = PrimeiroNome(x.ClienteAbreviado);
                    }
                });
            }

            return lAgendaEntregaVeiculosModels;
        }

        /// <summary>
        /// Exportar para CSV dos itens da datagrid
        /// </summary>
        public byte[] ExportarToCsv(AgendaEntregaVeiculosModel model, List<string> columsSelecionada)
        {
            // Runs the same search as the grid and writes one line per row. Each line holds the
            // result properties whose names appear in columsSelecionada, in the type's property
            // order rather than the order of the list. Each value is followed by a semicolon, the
            // last one included.
            List<PropertyInfo> properties;
            var reservasVeiculos = BuscarAgendaEntregaVeiculos(model);

            // Disposal is not needed before reading, because the MemoryStream keeps its buffer
            // after Flush.
            var stream = new MemoryStream();
            // Encoding.UTF8 makes StreamWriter put a byte order mark at the start of the stream.
            var sw = new StreamWriter(stream, System.Text.Encoding.UTF8);

            string linha = string.Empty;
            // cabecalho turns false after the first row, so the header is written once, placed in
            // front of the first data line and ended with '\n'. An empty result gives an empty
            // file with no header line.
            bool cabecalho = true;

            reservasVeiculos.ForEach(x =>
            {
                linha = "";
                // Reflection runs once per row. Every row has the same runtime type, so the header
                // built from the first row lines up with all later rows.
                properties = x.GetType().GetProperties().ToList();

                #region Escreve o cabeçalho
                if (cabecalho)
                {
                    properties.ForEach(y =>
                    {
                        // Names are matched with Equals, which is case-sensitive, so a selected
                        // name must have exactly the property's casing to appear.
                        if (columsSelecionada.Exists(z => z.Equals(y.Name))) linha += string.Format("{0}", y.Name) + ";";
                    });

                    cabecalho = false;
                    linha += "\n";
                }
                #endregion

                properties.ForEach(y =>
                {
                    // string.Format turns null into empty text and formats dates and numbers with
                    // the current culture.
                    if (columsSelecionada.Exists(z => z.Equals(y.Name))) linha += string.Format("{0}", x.GetType().GetProperty(y.Name).GetValue(x, null)) + ";";
                });

                sw.WriteLine(linha);
            });

            // Flush pushes the writer's buffer into the MemoryStream, and Position = 0 rewinds it;
            // without both, reading would return missing or no bytes.
            sw.Flush();
            stream.Position = 0;

            return stream.ReadAsBytes();
        }

        /// <summary>
        /// Retorna o primeiro nome seguido da inicial do segundo nome.
        /// </summary>
        /// <param name="nome"></param>
        public string PrimeiroNome(string nome)
        {
            // Null and single-word names come back unchanged, and a name with only trailing spaces
            // counts as single-word. Otherwise the result is the text before the first space, a
            // space, the first character after that space and a dot. For example, 'AAA BBB CCC'
            // gives 'AAA B.'.
            if (nome == null || !nome.Trim().Contains(" "))
            {
                return nome;
            }

            // The index of the space is taken on the untrimmed text, so leading spaces change the
            // result: ' AAA BBB' gives an empty first part, producing ' A.'.
            var primeiroNomeMaisPenultimo = nome.Substring(0, nome.IndexOf(' '))
            + " " + nome.Substring(nome.IndexOf(' ') + 1, 1) + ".";

            return primeiroNomeMaisPenultimo;
        }

        #region Métodos públicos
        /// <summary>
        /// Inicialização dos dados informações ao carregar a tela de cadastro Agendamento de Entrega
        /// </summary>
        public object InicializaTela(int empresa, int revenda, int usuarioLogado)
        {
            // Gathers the screen's start-up flags from user permission codes checked by
            // PermissaoFuncao, from the revenda's brand code and type, and from several parameter
            // modules. Each code passed to PermissaoFuncao is used as it stands.
            bool usuarioLogadoAgendaEntrega = funcoesGerais.PermissaoFuncao(usuarioLogado, 69);
            bool permissaoFunc276 = funcoesGerais.PermissaoFuncao(usuarioLogado, 276);
            bool wisadaVeiculo = false;
            bool bAgendaEntregaHora = false;

            // codEmpresa is read without a null check, so this assumes the empresa/revenda pair
            // exists in ger_revenda.
            var codEmpresa = DbContext.Obter<GerRevendaDadosMarcaModel>("select Marca,Tipo_Marca TipoMarca from ger_revenda where empresa = :empresa and revenda = :revenda ", new { empresa, revenda });

            // Holds the brand check later returned as BloqGara.
            bool isVW = codEmpresa.Marca == "VW";
            // Supplies the two financing-integration flags and the related authorised-document and
            // accounting fields returned below.
            var dadosIntegracaoF = gerRevendaModulo.ObterUtilizaFinanciamentoItau(empresa, revenda);

            // UtilizaEcommerce's answer is compared with the character 'S', and the result is
            // returned as FreioMao.
            wisadaVeiculo = "S".ToChar() == new NisParametroModulo().UtilizaEcommerce(empresa, revenda);

            // Hour-level scheduling is switched on for two brand codes only, and the result feeds
            // both AgendaEntregaHora and PermiteAlterarHora.
            bAgendaEntregaHora = codEmpresa.Marca == "MITS" || codEmpresa.Marca == "SUZU";

            // Returned as isUsarPrimeiroNome.
            bool bPrimeiroNomeCliente = funcoesGerais.PermissaoFuncao(usuarioLogado, 315);

            SalesForce salesForce = new SalesForce();

            // The two sales-integration checks are returned separately and also combined with OR
            // into IntegSales.
            var utilizaSalesForceChr = new ChrParametroModulo().UtilizaSalesForceChr(empresa, revenda);
            var utilizaSalesForceFul = salesForce.UtilizaSalesForceFull(empresa, revenda);
            // DTA_ULTIMA_AGENDA is read as a DateTime and returned as DataUltimaAtualizacao.
            // BotaoOkClick reads the same column again on save, so no value is carried between the
            // calls.
            DateTime dataUltimaAgenda = new VeiParametroModulo().ObterParametro<DateTime>(empresa, revenda, "DTA_ULTIMA_AGENDA");

            // The property names form the contract with the client. Several flags copy one check:
            // UsaKhomp, BusReserv, isPermitirConfirmarEntrega and PermissaoAgendaEntrega all carry
            // the permission 69 result, and the two financing-integration flags make the same
            // comparison with 'S'. Horimetro is always false.
            return new
            {
                UtilizaSalesForceChr = utilizaSalesForceChr,
                UtilizaSalesForceFull = utilizaSalesForceFul,
                AgendaEntregaHora = bAgendaEntregaHora,
                BloqGara = isVW,
                IntegCred = codEmpresa.Marca == "FORD" && codEmpresa.TipoMarca == "A",
                UsaKhomp = usuarioLogadoAgendaEntrega,
                BusReserv = usuarioLogadoAgendaEntrega,
                PermiteAlterarHora = bAgendaEntregaHora,
                isPermitirConfirmarEntrega = usuarioLogadoAgendaEntrega,
                Horimetro = false,
                PermissaoAgendaEntrega = usuarioLogadoAgendaEntrega,
                UsaIntegracaoFinanItau = dadosIntegracaoF.UsaIntegracaoFinanItau.GetValueOrDefault() == 'S',
                CnpjAutorizadoCredline = dadosIntegracaoF.CpfCnpjAutorizadoCredline.GetValueOrDefault(),
                RevendaIntegracaoContabil = dadosIntegracaoF.RevendaIntegracaoContabil.GetValueOrDefault(),
                FreioMao = wisadaVeiculo,
                ExibirBotaoIntegracaoCredline = dadosIntegracaoF.UsaIntegracaoFinanItau.GetValueOrDefault() == 'S',
                UsaReservaRennotia = codEmpresa.Marca == "RENNOTIA" || codEmpresa.Marca == "C",
                isUsarPrimeiroNome = bPrimeiroNomeCliente,
                BConsEstq = permissaoFunc276,
                IntegSales = utilizaSalesForceChr || utilizaSalesForceFul,
                BVendedor = funcoesGerais.PermissaoFuncao(usuarioLogado, 694),
                Consdbley = funcoesGerais.PermissaoFuncao(usuarioLogado, 580),
                bPermiteEditarPrevisao = funcoesGerais.PermissaoFuncao(usuarioLogado, 380),
                bPermiteEditarGrupoMan = funcoesGerais.PermissaoFuncao(usuarioLogado, 397),
                bConsultarCpf = funcoesGerais.PermissaoFuncao(usuarioLogado, 216),
                DataUltimaAtualizacao = dataUltimaAgenda
            };

        }

        public string BuscarRevendas(int empresa)
        {
            // Returns every revenda of the empresa as text. Rows (1,1) and (1,2) give '1.1, 1.2'.
            string sql = @"SELECT EMPRESA, REVENDA FROM GER_REVENDA WHERE EMPRESA = :empresa";

            List<EmpresaRevenda> revendas = DbContext.ObterLista<EmpresaRevenda>(sql, new { empresa });

            string listaRevendas = "";

            if (revendas.Count > 0)
            {
                foreach (EmpresaRevenda item in revendas)
                {
                    // Each pair is written as empresa.revenda followed by ', '. Removing the last
                    // two characters below drops the final separator.
                    listaRevendas += item.Empresa.ToString() + "." + item.Revenda.ToString() + ", ";
                }

                // Safe from underflow because this branch runs only when at least one pair was
                // appended.
                return listaRevendas.Substring(0, listaRevendas.Length - 2);
            }
            else
            {
                // No revendas is reported as HTTP 412 (PreconditionFailed) instead of an empty
                // string.
                throw new BeltaroException("A empresa informada não possui nenhuma revenda.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        public string BuscarEmpresasRevendasPorMarca(string marca)
        {
            // Same 'empresa.revenda, …' format as BuscarRevendas, but across every empresa whose
            // revenda has the given brand code.
            string sql = "SELECT EMPRESA, REVENDA FROM GER_REVENDA WHERE MARCA = :marca";

            List<EmpresaRevenda> listaEmpresaRevendas = DbContext.ObterLista<EmpresaRevenda>(sql, new { marca });

            string strEmpresaRevendas = "";

            if (listaEmpresaRevendas.Count > 0)
            {
                foreach (EmpresaRevenda item in listaEmpresaRevendas)
                {
                    strEmpresaRevendas += item.Empresa.ToString() + "." + item.Revenda.ToString() + ", ";
                }

                return strEmpresaRevendas.Substring(0, strEmpresaRevendas.Length - 2);
            }
            else
            {
                // A brand with no revendas is reported as HTTP 412.
                throw new BeltaroException("A marca informada não possui nenhuma empresa/revenda.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        public List<GrupoMarcaModel> ComboGrupoMarca()
        {
            // DISTINCT collapses the many revendas of one brand into a single entry. The comma
            // join keeps only brands that have at least one revenda.
            string sql =
@"SELECT DISTINCT M.NOME_MARCA NomeMarca, 
                               R.MARCA Marca
               FROM GER_REVENDA R, GER_MARCA M
               WHERE M.MARCA = R.MARCA";

            return DbContext.ObterLista<GrupoMarcaModel>(sql);
        }

        public List<AgendaEntregaVeiculosResultadoInserirModel> BuscarInserir(int empresa, int revenda, AgendaEntregaVeiculosConsultaInserirModel model)
        {
            // Lists proposals that can still get a delivery schedule. A proposal qualifies when it
            // has a vehicle, contact, client, seller, model and follow-up sheet, has no row in
            // VEI_AGENDA_ENTREGA, and has no movement matched by the NOT EXISTS on its contact.
            // The optional filters are appended as text.
            string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            string PrazoEntregaVeiculo = "";
            string filtroSituacao = "";
            string filtroSituacaoModelo = "";
            string filtroData = "";
            string filtroNovoUsado = "";

            // CodigoVeiculo is always bound but only referenced when a vehicle code was given.
            // SituacaoProposta and Vendedor are added later through the IDictionary view of the
            // ExpandoObject.
            var parametroSQL = new
            {
                empresa,
                revenda,
                CodigoVeiculo = model.Consulta.CodigoVeiculo
            }.GetExpandibleObject();

            #region Verifica se precisa filtrar por situação da proposta
            // With no situation list from the form, the accepted proposal situations depend on
            // PRAZO_ENTREGA_VEICULO: 'S' uses the set without '2', anything else adds '2'. This
            // expects a VEI_PARAMETRO row for the pair.
            if (string.IsNullOrEmpty(model.Consulta.SituacaoProposta))
            {
                string sqlPrazo = @"SELECT PRAZO_ENTREGA_VEICULO
               FROM VEI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";

                PrazoEntregaVeiculo = DbContext.Obter<string>(sqlPrazo, new { empresa, revenda });

                string situacaoProposta = (PrazoEntregaVeiculo.Equals("S"))
                    ? "'5','7','9'"
                    : "'2','5','7','9'";

                // The default set is fixed text from the ternary above, so it is written into the
                // SQL directly.
                filtroSituacao = $" AND PRO.SITUACAO IN ({situacaoProposta}) ";
            }
            else
            {
                ((IDictionary<string, object>)parametroSQL)["SituacaoProposta"] = ListaValoresIn(model.Consulta.SituacaoProposta);

                filtroSituacao = " AND PRO.SITUACAO IN (:SituacaoProposta) ";
            }
            #endregion

            #region Verifica se precisa filtrar por situação do veículo
            if (!string.IsNullOrEmpty(model.Consulta.SituacaoVeiculo))
            {
                // The vehicle situations are turned into IN-list text by RetornaFiltroStringParaIn
                // and written into the SQL.
                string situacaoVeiculo = $"{model.Consulta.SituacaoVeiculo.RetornaFiltroStringParaIn(',')}";

                filtroSituacaoModelo = $" AND VEI.SITUACAO IN ({situacaoVeiculo}) ";
            }
            #endregion 

            #region Verifica se precisa filtrar por data
            // Each date bound is written as a literal produced by DataPSql for the detected
            // database. Both bounds include their edge, and either can be left out.
            if (model.Consulta.DataInicio != null)
                filtroData += $" AND PRO.DTA_EMISSAO >= {model.Consulta.DataInicio.GetValueOrDefault().DataPSql(banco)} ";

            if (model.Consulta.DataFim != null)
                filtroData += $" AND PRO.DTA_EMISSAO <= {model.Consulta.DataFim.GetValueOrDefault().DataPSql(banco)} ";
            #endregion

            #region Verifica se precisa filtrar por Novo/usado
            // Only the Novo and Usado values add a filter. Both checks are plain ifs, and since
            // one value cannot match both, at most one filter is set.
            if (model.NovoUsado == (int)Motivos.Novo)
            {
                filtroNovoUsado = " AND VEI.NOVO_USADO = 'N' ";
            }

            if (model.NovoUsado == (int)Motivos.Usado)
            {
                filtroNovoUsado = " AND VEI.NOVO_USADO = 'U' ";
            }
            #endregion

            // The comma joins act as inner joins, so a proposal missing any of the listed rows is
            // left out. COALESCE(PRO.EMPRESA_VEICULO, PRO.EMPRESA) finds the vehicle in another
            // empresa when the proposal names one. Entrega is 'S' once the vehicle has a delivery
            // revision date.
            string sql =
@"SELECT PRO.EMPRESA Empresa, 
               PRO.REVENDA Revenda, 
               PRO.PROPOSTA Proposta, 
               PRO.VEICULO Veiculo, 
               VEI.SITUACAO SituacaoVeiculo, 
               MOD.DES_MODELO Modelo, 
               VEN.NOME VendedorNome, 
               VEI.NOVO_USADO NovoUsado, 
               VEI.DTA_VENDA DataVenda, 
               CLI.NOME Cliente, 
               VEN.VENDEDOR, 
               VEN.USUARIO Usuario, 
               PRO.DTA_EMISSAO DataEmissaoProposta, 
               PRO.SITUACAO SituacaoProposta, 
               CON.CONTATO, 
               CASE WHEN
                    VEI.DTA_REVISAO_ENTREGA IS NOT NULL
               THEN 'S'
               ELSE 'N' 
               END Entrega, 
               VEI.LOCALIZACAO Localizacao, 
               OFS.IDENTIFICACAO Identificacao, 
               VEI.TIPO_VENDA TipoVenda 
        FROM VEI_PROPOSTA PRO,
             VEI_VEICULO VEI, 
             CAC_CONTATO CON, 
             FAT_VENDEDOR VEN, 
             FAT_CLIENTE CLI, 
             VEI_MODELO MOD, 
             OFI_FICHA_SEGUIMENTO OFS
        WHERE COALESCE(PRO.EMPRESA_VEICULO, PRO.EMPRESA) = VEI.EMPRESA 
          AND PRO.VEICULO = VEI.VEICULO 
          AND PRO.EMPRESA = CON.EMPRESA 
          AND PRO.REVENDA = CON.REVENDA 
          AND PRO.CONTATO = CON.CONTATO 
          AND CON.CLIENTE = CLI.CLIENTE 
          AND PRO.EMPRESA = VEN.EMPRESA 
          AND PRO.REVENDA = VEN.REVENDA 
          AND PRO.VENDEDOR = VEN.VENDEDOR 
          AND VEI.EMPRESA = MOD.EMPRESA 
          AND VEI.MODELO = MOD.MODELO 
          AND VEI.CHASSI = OFS.CHASSI 
          AND (SELECT COUNT(AGE.PROPOSTA) FROM VEI_AGENDA_ENTREGA AGE
               WHERE AGE.EMPRESA = PRO.EMPRESA 
                 AND AGE.REVENDA = PRO.REVENDA 
                 AND AGE.PROPOSTA = PRO.PROPOSTA) = 0 
          AND NOT EXISTS (SELECT MC.NUMERO_NOTA_FISCAL 
                          FROM FAT_MOVIMENTO_CAPA FMC, FAT_MOVIMENTO_CAPA MC 
                          WHERE FMC.EMPRESA = PRO.EMPRESA
                            AND FMC.REVENDA = PRO.REVENDA 
                            AND FMC.CONTATO = PRO.CONTATO 
                            AND MC.EMPRESA = FMC.EMPRESA 
                            AND MC.REVENDA = FMC.REVENDA 
                            AND MC.STATUS = 'F' 
                            AND MC.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO) ";

            // With a vehicle code the date filter is skipped, while the situation and new/used
            // filters still apply.
            if (!string.IsNullOrEmpty(model.Consulta.CodigoVeiculo))
            {
                sql += filtroSituacao
                    + filtroSituacaoModelo
                    + filtroNovoUsado
                    + " AND VEI.VEICULO = :CodigoVeiculo ";
            }
            else
            {

                sql += filtroSituacao
                    + filtroSituacaoModelo
                    + filtroNovoUsado
                    + filtroData;
            }

            // An EmpresaRevendaSel list replaces the single-empresa test. Its condition is wrapped
            // in parentheses because it follows an AND, and the returned parameter object replaces
            // the current one.
            if (!string.IsNullOrEmpty(model.EmpresaRevendaSel))
            {
                SqlEmpresaRevendaResult sqlEmpRev = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    $@"{model.EmpresaRevendaSel}", "PRO.EMPRESA", "PRO.REVENDA", parametroSQL);

                sql +=
$@" AND ({sqlEmpRev.Command})";

                parametroSQL = sqlEmpRev.Parameter;
            }
            else
            {
                sql +=
$@" AND PRO.EMPRESA = :empresa ";
            }

            // When TodaEmpresa is false, the revenda test is added on top of whichever empresa
            // condition was chosen above.
            if (!model.TodaEmpresa)
            {
                sql +=
$@"AND PRO.REVENDA = :revenda ";
            }

            // Seller codes get the same split-and-bind treatment as the situations, through
            // ListaValoresIn.
            if (!string.IsNullOrEmpty(model.Vendedor))
            {
                ((IDictionary<string, object>)parametroSQL)["Vendedor"] = ListaValoresIn(model.Vendedor);

                sql +=
$@" AND PRO.VENDEDOR IN (:Vendedor)";
            }

            // Aliases map onto AgendaEntregaVeiculosResultadoInserirModel by name. VENDEDOR and
            // CONTATO keep their column names as aliases.
            return DbContext.ObterLista<AgendaEntregaVeiculosResultadoInserirModel>(sql, parametroSQL);
        }

        /// <summary>
        /// Converte uma lista separada por vírgula (com ou sem aspas simples) em lista de valores.
        /// </summary>
        private static List<string> ListaValoresIn(string valores)
        {
            // Splits on commas, trims spaces, strips single quotes at both ends, trims again and
            // drops empty entries. For example, "'5', '7',,9" gives 5, 7 and 9. Quotes inside a
            // value are kept.
            return valores.Split(',')
                .Select(v => v.Trim().Trim('\'').Trim())
                .Where(v => v.Length > 0)
                .ToList();
        }

        /// <summary>
        /// Retorna o próximo dia útil
        /// </summary>
        /// <param name="dataEntregaPrevista"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public DateTime ProximoDiaValido(DateTime dataEntregaPrevista, int empresa, int revenda, DbTransaction transaction = null)
        {
            // Finds the first date that both has room and is marked 'N' in GER_CALENDARIO, then
            // returns it carrying the time of day of the computed start. The start is
            // dataEntregaPrevista plus the current time of day plus PRAZO_ENTREGA_VEICULO hours.
            // For example, a start at 00:00 with the clock at 10:30 and a prazo of 24 gives the
            // next day at 10:30.
            GerCalendario gerCalendario = new GerCalendario();

            // Chooses the dialect DataPSql uses to format the date literals in the queries below.
            string DataBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            DateTime ultimaDataCalendario = DateTime.MinValue;
            DateTime diaProximo = DateTime.MinValue;

            bool DiaValido;
            bool DiaUtil;

            // Zero unless the parameter row sets QTD_ENTREGA_DIA. With zero, no date already
            // holding schedules can have room.
            int qtdEntregaDia = 0;

            string sql =
$@"SELECT 
                      EMPRESA Empresa,
                      PRAZO_ENTREGA_VEICULO PrazoEntregaVeiculo,
                      QTD_ENTREGA_DIA QtdEntregaDia
               FROM VEI_PARAMETRO
               WHERE EMPRESA = :empresa
                 AND REVENDA = :revenda";

            // The optional transaction is passed on, so the lookup sees uncommitted rows of the
            // caller's transaction.
            var AgendaEntregaAuxiliarModel = DbContext.Obter<AgendaEntregaAuxiliarModel>(sql, new { empresa, revenda }, transaction);

            // Without a parameter row, diaProximo stays DateTime.MinValue and the searches below
            // start from that value.
            if (AgendaEntregaAuxiliarModel != null)
            {
                // The time of day of the current clock is added to the given date, whatever time
                // that date already carries.
                diaProximo = dataEntregaPrevista + DateTime.Now.TimeOfDay;

                diaProximo = diaProximo.AddHours(AgendaEntregaAuxiliarModel.PrazoEntregaVeiculo.GetValueOrDefault(0));

                qtdEntregaDia = AgendaEntregaAuxiliarModel.QtdEntregaDia.GetValueOrDefault(0);
            }

            // The calendar's last date caps the search window. When the lookup gives no value, the
            // cap stays MinValue and the window query below finds nothing.
            if (gerCalendario.PegaUltimaDtaCalendario(empresa, revenda) is { } dataCalendario)
            {
                ultimaDataCalendario = dataCalendario;
            }

            // Only dates that already hold schedules come back (HAVING COUNT > 0), grouped per
            // exact DTA_ENTREGA_PREVISTA value. Schedules at different times on the same day
            // therefore form separate groups, each counted against QTD_ENTREGA_DIA on its own.
            sql =
             $@"SELECT DTA_ENTREGA_PREVISTA DataEntregaPrevista, COUNT(VEICULO) NumeroVeiculos 
        FROM VEI_AGENDA_ENTREGA 
        WHERE EMPRESA = :empresa 
          AND REVENDA = :revenda 
          AND DTA_ENTREGA_PREVISTA >= {diaProximo.DataPSql(DataBanco)} 
          AND DTA_ENTREGA_PREVISTA <  {ultimaDataCalendario.AddDays(1).DataPSql(DataBanco)} 
        GROUP BY DTA_ENTREGA_PREVISTA 
        HAVING COUNT(VEICULO) > 0 
        ORDER BY DTA_ENTREGA_PREVISTA";

            var lAgendaEntregaAuxiliarModel = DbContext.ObterLista<AgendaEntregaAuxiliarModel>(sql, new { empresa, revenda }, transaction);

            if (lAgendaEntregaAuxiliarModel.Count > 0)
            {
                foreach (var item in lAgendaEntregaAuxiliarModel)
                {
                    DiaUtil = false;
                    DiaValido = false;

                    // A group has room when it holds fewer schedules than QTD_ENTREGA_DIA, so with
                    // a limit of 3 a group of 2 qualifies and a group of 3 does not.
                    if (item.NumeroVeiculos < qtdEntregaDia)
                    {
                        DiaValido = true;
                    }

                    sql =
    $@"SELECT TIPO_DA_DATA FROM GER_CALENDARIO 
                 WHERE EMPRESA = :empresa 
                   AND REVENDA = :revenda 
                   AND DTA_CALENDARIO = {item.DataEntregaPrevista.DataPSql(DataBanco)}";

                    // The calendar row is looked up for that exact timestamp literal. 'N' marks
                    // the date as usable, which is the same test VerificaDiaUtil applies; any
                    // other value, or no row, rejects it.
                    string TipoDaData = DbContext.Obter<string>(sql, new { empresa, revenda }, transaction);

                    if (!string.IsNullOrEmpty(TipoDaData) && (TipoDaData.Equals("N")))
                    {
                        DiaUtil = true;
                    }

                    // The date is rebuilt through DateTimeBeltaro from the schedule's parts, and
                    // then diaProximo's hour, minute and second are added. A date stored at 00:00
                    // with diaProximo at 14:30 returns that date at 14:30, and any time already on
                    // the stored value is added on top.
                    if (DiaUtil & DiaValido)
                    {
                        return new DateTimeBeltaro(item.DataEntregaPrevista.Day,
                          item.DataEntregaPrevista.Month,
                          item.DataEntregaPrevista.Year,
                          item.DataEntregaPrevista.Hour,
                          item.DataEntregaPrevista.Minute,
                          item.DataEntregaPrevista.Second).ToDateTime()
                          .AddHours(diaProximo.Hour)
                          .AddMinutes(diaProximo.Minute)
                          .AddSeconds(diaProximo.Second);
                    }
                }
            }
            else
            {
                // When no schedules exist in the window, the next date typed 'N' on or after
                // diaProximo is taken. The ORDER BY puts the earliest such date first.
                sql =
$@"SELECT DTA_CALENDARIO DataCalendario FROM GER_CALENDARIO 
             WHERE EMPRESA = :empresa 
               AND REVENDA = :revenda 
               AND DTA_CALENDARIO >= {diaProximo.DataPSql(DataBanco)} 
               AND TIPO_DA_DATA = 'N' 
             ORDER BY DTA_CALENDARIO ";

                var calendario = DbContext.Obter<AgendaEntregaAuxiliarModel>(sql, new { empresa, revenda }, transaction);

                // A MinValue date means no calendar row was mapped, and the code falls through to
                // return diaProximo. The else belongs to the inner if: an exact match with
                // diaProximo returns diaProximo itself.
                if (calendario.DataCalendario != DateTime.MinValue)
                    if (DateTime.Compare(calendario.DataCalendario, diaProximo) != 0)
                        return new DateTimeBeltaro(calendario.DataCalendario.Day,
                           calendario.DataCalendario.Month,
                           calendario.DataCalendario.Year,
                           calendario.DataCalendario.Hour,
                           calendario.DataCalendario.Minute,
                           calendario.DataCalendario.Second).ToDateTime()
                            .AddHours(diaProximo.Hour)
                            .AddMinutes(diaProximo.Minute)
                            .AddSeconds(diaProximo.Second);
                    else
                        return diaProximo;
            }

            // Reached when no candidate qualified. It returns the computed start, which the
            // calendar may not mark 'N'.
            return diaProximo;
        }
        
        /// <summary>
        /// Verifica se a data informada é dia útil no calendário da revenda.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool VerificaDiaUtil(int empresa, int revenda, DateTime data)
        {
            // Returns true only when the calendar row for that date says 'N'. The date is written
            // as a DataPSql literal, so this expects a calendar row to exist for the date given.
            string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            string sql =
$@"SELECT TIPO_DA_DATA FROM GER_CALENDARIO 
               WHERE EMPRESA = :empresa 
                 AND REVENDA = :revenda 
                 AND DTA_CALENDARIO = {data.DataPSql(banco)}";

            return DbContext.Obter<string>(sql, new { empresa, revenda }).Equals("N");
        }

        public AgendaEntregaVeiculosSelecionadoModel Selecionar(AgendaEntregaSelecionarModel model)
        {
            // Loads a schedule into the edit form. It requires the caller to be the proposal's
            // seller or to hold permission 69, fills the form from AbreTabelas and the proposal
            // checklist, and for new vehicles computes the earliest allowed date,
            // DataMinAgendamento.
            var dataVeiculoAuxiliar = DateTime.MinValue;
            string mensagem = "";

            #region
            // Tests permission code 69, whatever the variable name says.
            bool funcao156 = new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 69);

            // One query returns the revenda's blocking and minimum-hour parameters together with
            // the proposal's seller. The proposal is matched on its number only, and the seller on
            // the scheduling empresa and revenda. The 'S' flags and the Usuario compared below
            // come from this row.
            var parametrosCancelarOS = DbContext.Obter<AgendaEntregaAuxiliarModel>(
                @"SELECT VP.BLOQUEIA_AGENDA_ENTR_OS_EXT BloqueiaAgendaEntrOsExt, 
                      VP.BLOQUEIA_AGENDA_ENTR_OS_INT BloqueiaAgendaEntrOsInt, 
                      VP.BLOQUEIA_AGENDA_ENTR_OS_REV BloqueiaAgendaEntrOsRev, 
                      VP.BLOQUEIA_AGENDA_ENTR_OS_GAR BloqueiaAgendaEntrOsGar,
                      VP.MINIMO_HORAS_AGENDAMENTO MinimoHorasAgendamento, 
                      VP.CONSIDERAR_FINAL_SEMANA ConsiderarFinalSemana,
                      VEN.USUARIO Usuario,
                      VEN.NOME Nome
               FROM VEI_PARAMETRO VP
                    LEFT JOIN VEI_PROPOSTA PRO ON (PRO.PROPOSTA = :Proposta)
                    LEFT JOIN FAT_VENDEDOR VEN ON (VEN.EMPRESA = :EmpresaAgendamento AND VEN.REVENDA = :RevendaAgendamento AND VEN.VENDEDOR = PRO.VENDEDOR)
               WHERE VP.EMPRESA = :Empresa
                 AND VP.REVENDA = :Revenda"
,
                new
                {
                    model.Empresa,
                    model.Revenda,
                    EmpresaAgendamento = model.DadosAgendamentoSelecionado.EmpresaAgendamento,
                    RevendaAgendamento = model.DadosAgendamentoSelecionado.RevendaAgendamento,
                    model.DadosAgendamentoSelecionado.Proposta
                }
            ); 
            #endregion

            #region BloqueiaAgendaEntrOs
            if (parametrosCancelarOS.BloqueiaAgendaEntrOsExt == "S")
            {
                var sql =
$@"SELECT DISTINCT OOS.EMPRESA Empresa, 
                            OOS.REVENDA Revenda, 
                            OOS.NRO_OS NroOS, 
                            OOS.DTA_PROMETIDA DtaPrometida 
            FROM OFI_ORDEM_SERVICO OOS 
            INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA
                                          AND OA.REVENDA = OOS.REVENDA
                                          AND OA.CONTATO = OOS.CONTATO)
            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
            INNER JOIN VEI_VEICULO VV ON (VV.CHASSI = OFS.CHASSI)
            WHERE OOS.SITUACAO_OS IN (0,1) 
              AND OOS.SERVICO_EXTERNO IN (1,8) 
              AND VV.VEICULO = :Veiculo ";

                List<OfiOrdemServicoModel> listaOS = DbContext.ObterLista<OfiOrdemServicoModel>(sql, new { model.DadosAgendamentoSelecionado.Veiculo });

                if (listaOS.Count > 0)
                {
                    foreach (var item in listaOS)
                    {
                        if (item.DtaPrometida != null)
                            if (item.DtaPrometida.GetValueOrDefault() > dataVeiculoAuxiliar)
                            {
                                dataVeiculoAuxiliar = item.DtaPrometida.GetValueOrDefault();
                            }

                        mensagem +=
$"  {item.Empresa}          {item.Revenda}         {item.NroOS}       {item.DtaPrometida}         Externa \r\n";
                    }
                }
            }

            if (parametrosCancelarOS.BloqueiaAgendaEntrOsInt == "S")
            {
                var sql =
$@"SELECT DISTINCT OOS.EMPRESA Empresa, 
                            OOS.REVENDA Revenda, 
                            OOS.NRO_OS NroOS, 
                            OOS.DTA_PROMETIDA DtaPrometida 
                        FROM OFI_ORDEM_SERVICO OOS 
                        INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA
                                                        AND OA.REVENDA = OOS.REVENDA
                                                        AND OA.CONTATO = OOS.CONTATO)
                        INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
                        INNER JOIN VEI_VEICULO VV ON (VV.CHASSI = OFS.CHASSI)
                        WHERE OOS.SITUACAO_OS IN (0,1) 
                            AND OOS.SERVICO_INTERNO IN (1,8) 
              AND VV.VEICULO = :Veiculo ";

                var listaOS = DbContext.ObterLista<OfiOrdemServicoModel>(sql, new { model.DadosAgendamentoSelecionado.Veiculo });

                if (listaOS.Count > 0)
                {
                    foreach (var item in listaOS)
                    {
                        if (item.DtaPrometida != null)
                            if (item.DtaPrometida.GetValueOrDefault() > dataVeiculoAuxiliar)
                            {
                                dataVeiculoAuxiliar = item.DtaPrometida.GetValueOrDefault();
                            }

                        mensagem +=
$"  {item.Empresa}          {item.Revenda}         {item.NroOS}       {item.DtaPrometida}         Interna \r\n";
                    }
                }
            }

            if (parametrosCancelarOS.BloqueiaAgendaEntrOsRev == "S")
            {
                var sql =
$@"SELECT DISTINCT OOS.EMPRESA Empresa, 
                            OOS.REVENDA Revenda, 
                            OOS.NRO_OS NroOS, 
                            OOS.DTA_PROMETIDA DtaPrometida 
            FROM OFI_ORDEM_SERVICO OOS 
            INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA
                                          AND OA.REVENDA = OOS.REVENDA
                                          AND OA.CONTATO = OOS.CONTATO)
            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
            INNER JOIN VEI_VEICULO VV ON (VV.CHASSI = OFS.CHASSI)
            WHERE OOS.SITUACAO_OS IN (0,1) 
              AND OOS.SERVICO_REVISAO IN (1,8) 
              AND VV.VEICULO = :Veiculo ";

                var listaOS = DbContext.ObterLista<OfiOrdemServicoModel>(sql, new { model.DadosAgendamentoSelecionado.Veiculo });

                if (listaOS.Count > 0)
                {
                    foreach (var item in listaOS)
                    {
                        if (item.DtaPrometida != null)
                            if (item.DtaPrometida.GetValueOrDefault() > dataVeiculoAuxiliar)
                            {
                                dataVeiculoAuxiliar = item.DtaPrometida.GetValueOrDefault();
                            }

                        mensagem +=
$"  {item.Empresa}          {item.Revenda}         {item.NroOS}       {item.DtaPrometida}         Revisão \r\n";
                    }
                }
            }

            if (parametrosCancelarOS.BloqueiaAgendaEntrOsGar == "S")
            {
                var sql =
$@"SELECT DISTINCT OOS.EMPRESA Empresa, 
                            OOS.REVENDA Revenda, 
                            OOS.NRO_OS NroOS, 
                            OOS.DTA_PROMETIDA DtaPrometida 
            FROM OFI_ORDEM_SERVICO OOS 
            INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA
                                          AND OA.REVENDA = OOS.REVENDA
                                          AND OA.CONTATO = OOS.CONTATO)
            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
            INNER JOIN VEI_VEICULO VV ON (VV.CHASSI = OFS.CHASSI)
            WHERE OOS.SITUACAO_OS IN (0,1) 
              AND OOS.SERVICO_GARANTIA IN (1,8) 
              AND VV.VEICULO = :Veiculo ";

                var listaOS = DbContext.ObterLista<OfiOrdemServicoModel>(sql, new { model.DadosAgendamentoSelecionado.Veiculo });

                if (listaOS.Count > 0)
                {
                    foreach (var item in listaOS)
                    {
                        if (item.DtaPrometida != null)
                            if (item.DtaPrometida.GetValueOrDefault() > dataVeiculoAuxiliar)
                            {
                                dataVeiculoAuxiliar = item.DtaPrometida.GetValueOrDefault();
                            }

                        mensagem +=
$"  {item.Empresa}          {item.Revenda}         {item.NroOS}       {item.DtaPrometida}         Garantia \r\n";
                    }
                }
            }

            if (!string.IsNullOrEmpty(mensagem))
            {
                mensagem = "Veículo possui OS em aberto. (Função 409).\r\nEmp. - Rev. - Nro. O.S. - Previsão Encerramento - Solicitação\r\n" + mensagem +
                         $"\r\nObs.: Agendamento permitido somente após a maior data/hora de previsão de encerramento ({dataVeiculoAuxiliar.ToString("dd/MM/yyyy HH:mm:ss")}).";
            } 
            #endregion

            // Only the proposal's seller, matched by user id, or a holder of permission 69 gets
            // past this point. Anyone else gets HTTP 412 with the seller's name in the message.
            if (parametrosCancelarOS.Usuario == model.UsuarioAplicacao || funcao156)
            {
                // AbreTabelas picks its query from model.Operacao. 'A' finds the proposal through
                // the existing schedule; anything else uses the given revenda and proposal.
                var parametros = AbreTabelas(model.DadosAgendamentoSelecionado.EmpresaAgendamento,
                                        model.DadosAgendamentoSelecionado.RevendaAgendamento, 
                                        model.DadosAgendamentoSelecionado.Veiculo, 
                                        model.DadosAgendamentoSelecionado.Proposta,
                                        model.Operacao);

                // The delivery empresa and revenda shown in the form are forced to the scheduling
                // pair, replacing whatever the query returned.
                parametros.EmpresaEntrega = model.DadosAgendamentoSelecionado.EmpresaAgendamento;
                parametros.RevendaEntrega = model.DadosAgendamentoSelecionado.RevendaAgendamento;

                if (model.Operacao.Equals("I"))
                {
                    // Only a new schedule ('I') gets a suggested date. The search starts from the
                    // current moment and runs without a transaction.
                    parametros.PrevisaoEntregaAuto = ProximoDiaValido(DateTime.Now, model.DadosAgendamentoSelecionado.EmpresaAgendamento,
                        model.DadosAgendamentoSelecionado.RevendaAgendamento);
                }

                #region Popula o checklist.
                // The checklist is loaded for the scheduling empresa and revenda, not for the
                // screen's.
                parametros.checklist = new VeiPropostaCheckListModulo()
                    .ObterChecklist(model.DadosAgendamentoSelecionado.EmpresaAgendamento,
                    model.DadosAgendamentoSelecionado.RevendaAgendamento, model.DadosAgendamentoSelecionado.Proposta); 
                #endregion

                #region Outras propriedades.
                if (parametros.PrevisaoEntregaAuto != null)
                {
                    // The date/time values are split into text parts, dd/MM/yyyy and HH:mm:ss, for
                    // separate form fields.
                    parametros.PrevisaoEntregaAutoData = parametros.PrevisaoEntregaAuto.GetValueOrDefault().ToString("dd/MM/yyyy");
                    parametros.PrevisaoEntregaAutoHora = parametros.PrevisaoEntregaAuto.GetValueOrDefault().ToString("HH:mm:ss");
                }

                if (parametros.PrevisaoEntrega != null)
                {
                    // PrevisaoEntregaData keeps the date value itself, unlike the other '…Data'
                    // fields, which hold formatted text.
                    parametros.PrevisaoEntregaData = parametros.PrevisaoEntrega != null ? parametros.PrevisaoEntrega.GetValueOrDefault() : null;
                    parametros.PrevisaoEntregaHora = parametros.PrevisaoEntrega.GetValueOrDefault().ToString("HH:mm:ss");
                }

                if (parametros.DataEntrega != null)
                {
                    parametros.DataEntregaData = parametros.DataEntrega.GetValueOrDefault().ToString("dd/MM/yyyy");
                    parametros.DataEntregaHora = parametros.DataEntrega.GetValueOrDefault().ToString("HH:mm:ss");
                }

                // new DateTime(0) equals DateTime.MinValue, the 'not set' value checked before
                // copying into the model.
                DateTime? dataMinAgendamento = new DateTime(0); 
                #endregion

                // The minimum date applies only to vehicles whose NovoUsado is 'N' and only when
                // MINIMO_HORAS_AGENDAMENTO is set. Only its time of day is used, as a daily cutoff
                // compared with the current clock.
                if (!string.IsNullOrEmpty(parametros.NovoUsado))
                {
                    if (parametros.NovoUsado.Equals("N") && parametrosCancelarOS.MinimoHorasAgendamento != null)
                    {
                        if (parametrosCancelarOS.ConsiderarFinalSemana == "S")
                        {
                            // After the cutoff, the search starts tomorrow, finds the first day
                            // marked 'N' and then adds one more day. For example, on a Friday
                            // after the cutoff with Saturday and Sunday not 'N', i stops at 3 on
                            // Monday and then becomes 4, giving Tuesday at the current time.
                            if (DateTime.Now.TimeOfDay > parametrosCancelarOS.MinimoHorasAgendamento.GetValueOrDefault().TimeOfDay)
                            {
                                int i = 1;
                                // The calendar checks use model.Empresa and model.Revenda, the
                                // screen's pair, rather than the scheduling pair used elsewhere in
                                // this method.
                                while (VerificaDiaUtil(model.Empresa, model.Revenda, DateTime.Now.AddDays(i)) == false)
                                {
                                    i++;
                                }
                                i++;
                                dataMinAgendamento = DateTime.Now.AddDays(i);
                            }
                            else
                            {
                                // Before the cutoff, the search starts today, so if today is
                                // marked 'N' the minimum is now itself.
                                int i = 0;
                                while (VerificaDiaUtil(model.Empresa, model.Revenda, DateTime.Now.AddDays(i)) == false)
                                {
                                    i++;
                                }
                                dataMinAgendamento = DateTime.Now.AddDays(i);
                            }
                        }
                        else
                        {
                            // Without weekend handling the offset is fixed and ignores the
                            // calendar: two days after the cutoff, one day before it.
                            if (DateTime.Now.TimeOfDay > parametrosCancelarOS.MinimoHorasAgendamento.GetValueOrDefault().TimeOfDay)
                            {
                                dataMinAgendamento = DateTime.Now.AddDays(2);
                            }
                            else
                            {
                                dataMinAgendamento = DateTime.Now.AddDays(1);
                            }
                        }
                        // The minimum reaches the form only when it was set, so BotaoOkClick skips
                        // its minimum-date check when DataMinAgendamento is absent.
                        if (dataMinAgendamento != DateTime.MinValue)
                            parametros.DataMinAgendamento = dataMinAgendamento;
                    }
                }
                return parametros;
            }
            else
            {
                throw new BeltaroException($"Usuário sem permissão de agendar entrega de veículo vendido por [{parametrosCancelarOS.Nome}] [Função 69]", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Both queries return the same columns for the vehicle in the empresa and differ only in
        /// how the proposal is joined. With 'A', it comes from the existing schedule row (VAE), so
        /// the revenda and proposal arguments are bound but not referenced. Otherwise it comes from
        /// the arguments, which suits a vehicle that has no schedule yet.
        /// </summary>
        public AgendaEntregaVeiculosSelecionadoModel AbreTabelas(int empresa, int revenda, string veiculo, int proposta, string tipoOperacao)
        {
            string sql = "";

            if (tipoOperacao == "A")
            {
                // TipoVenda falls back to 'N' when there is no schedule row. TipoVenda2 turns the
                // letter into a label, showing any unknown letter as 'Normal'.
                // RevisaoEntregaRealizada is 'S' once DTA_REVISAO_ENTREGA is filled.
                sql =
$@"SELECT VEI.VEICULO CodigoVeiculo,
                      VEI.DTA_REVISAO_ENTREGA DataRevisaoEntrega,
                      VEI.CHASSI Chassi,
                      VEI.NOVO_USADO NovoUsado,
                      VEI.LOCALIZACAO Localizacao,
                      COALESCE(VAE.TIPO_VENDA, 'N') TipoVenda,
                      CASE 
                          WHEN VAE.TIPO_VENDA = 'N' THEN 'Normal'
                          WHEN VAE.TIPO_VENDA = 'D' THEN 'Direta'
                          WHEN VAE.TIPO_VENDA = 'F' THEN 'Frotista'
                          ELSE 'Normal'
                          END TipoVenda2,
                      CASE WHEN VEI.DTA_REVISAO_ENTREGA IS NOT NULL THEN 'S' 
                          ELSE 'N' 
                      END RevisaoEntregaRealizada,
                      VM.DES_MODELO Modelo,
                      VC.DES_COR Cor,
                      PRO.EMPRESA Empresa,
                      PRO.REVENDA Revenda,
                      PRO.PROPOSTA Proposta,
                      PRO.CONTATO Contato,
                      OFS.ANO_FABRICACAO AnoFabricacao,
                      OFS.ANO_MODELO AnoModelo,
                      OFS.PLACA Placa,
                      OFS.COMBUSTIVEL Combustivel,
                      OFS.KM_MEDIA KmMedia,
                      OFS.TIPO_USO TipoUso,
                      FAT.VENDEDOR Vendedor,
                      FAT.NOME NomeVendedor,
                      FAT.USUARIO Usuario,
                      VAE.OBSERVACAO Observacao,
                      VAE.DTA_PREVISAO_AUTO PrevisaoEntregaAuto,
                      VAE.DTA_ENTREGA_PREVISTA PrevisaoEntrega,
                      VAE.DTA_ENTREGA_REAL DataEntrega,
                      CLI.CLIENTE Cliente,
                      CLI.NOME NomeCliente,
                      CLI.DDD_TELEFONE DDDTelefone,
                      CLI.TELEFONE Telefone,
                      CLI.RAMAL Ramal,
                      CLI.CELULAR Celular,
                      U.USUARIO ResponsavelEntregaUsuario,
                      U.LOGIN ResponsavelEntregaNome
               FROM VEI_VEICULO VEI
               LEFT JOIN VEI_MODELO VM ON (VM.EMPRESA = VEI.EMPRESA AND VM.MODELO = VEI.MODELO)
               LEFT JOIN VEI_COR VC ON (VC.EMPRESA = VEI.EMPRESA AND VC.COR = VEI.COR)
               LEFT JOIN VEI_AGENDA_ENTREGA VAE ON (VAE.EMPRESA = VEI.EMPRESA AND VAE.VEICULO = VEI.VEICULO)
               LEFT JOIN VEI_PROPOSTA PRO ON (PRO.EMPRESA = VAE.EMPRESA AND PRO.REVENDA = VAE.REVENDA  AND PRO.PROPOSTA = VAE.PROPOSTA)
               LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VEI.CHASSI)
               LEFT JOIN FAT_VENDEDOR FAT ON (FAT.EMPRESA = PRO.EMPRESA AND FAT.REVENDA = PRO.REVENDA AND FAT.VENDEDOR = PRO.VENDEDOR)
               LEFT JOIN CAC_CONTATO CON ON (CON.EMPRESA = VEI.EMPRESA AND CON.REVENDA = PRO.REVENDA AND CON.CONTATO = PRO.CONTATO)
               LEFT JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = CON.CLIENTE)
               LEFT JOIN GER_USUARIO U ON (U.USUARIO = VAE.USUARIO)
               WHERE VEI.EMPRESA = :empresa
                 AND VEI.VEICULO = :veiculo";
            }
            else
            {
                // The proposal is joined from :revenda and :proposta, so the form shows the
                // proposal's seller, contact and client even before a schedule exists.
                sql =
$@"SELECT VEI.VEICULO CodigoVeiculo,
                      VEI.DTA_REVISAO_ENTREGA DataRevisaoEntrega,
                      VEI.CHASSI Chassi,
                      VEI.NOVO_USADO NovoUsado,
                      VEI.LOCALIZACAO Localizacao,
                      COALESCE(VAE.TIPO_VENDA, 'N') TipoVenda,
                      CASE 
                          WHEN VAE.TIPO_VENDA = 'N' THEN 'Normal'
                          WHEN VAE.TIPO_VENDA = 'D' THEN 'Direta'
                          WHEN VAE.TIPO_VENDA = 'F' THEN 'Frotista'
                          ELSE 'Normal'
                          END TipoVenda2,
                      CASE WHEN VEI.DTA_REVISAO_ENTREGA IS NOT NULL THEN 'S' 
                          ELSE 'N' 
                      END RevisaoEntregaRealizada,
                      VM.DES_MODELO Modelo,
                      VC.DES_COR Cor,
                      PRO.EMPRESA Empresa,
                      PRO.REVENDA Revenda,
                      PRO.PROPOSTA Proposta,
                      PRO.CONTATO Contato,
                      OFS.ANO_FABRICACAO AnoFabricacao,
                      OFS.ANO_MODELO AnoModelo,
                      OFS.PLACA Placa,
                      OFS.COMBUSTIVEL Combustivel,
                      OFS.KM_MEDIA KmMedia,
                      OFS.TIPO_USO TipoUso,
                      FAT.VENDEDOR Vendedor,
                      FAT.NOME NomeVendedor,
                      FAT.USUARIO Usuario,
                      VAE.OBSERVACAO Observacao,
                      VAE.DTA_PREVISAO_AUTO PrevisaoEntregaAuto,
                      VAE.DTA_ENTREGA_PREVISTA PrevisaoEntrega,
                      VAE.DTA_ENTREGA_REAL DataEntrega,
                      CLI.CLIENTE Cliente,
                      CLI.NOME NomeCliente,
                      CLI.DDD_TELEFONE DDDTelefone,
                      CLI.TELEFONE Telefone,
                      CLI.RAMAL Ramal,
                      CLI.CELULAR Celular,
                      U.USUARIO ResponsavelEntregaUsuario,
                      U.LOGIN ResponsavelEntregaNome
               FROM VEI_VEICULO VEI
               LEFT JOIN VEI_MODELO VM ON (VM.EMPRESA = VEI.EMPRESA AND VM.MODELO = VEI.MODELO)
               LEFT JOIN VEI_COR VC ON (VC.EMPRESA = VEI.EMPRESA AND VC.COR = VEI.COR)
               LEFT JOIN VEI_AGENDA_ENTREGA VAE ON (VAE.EMPRESA = VEI.EMPRESA AND VAE.VEICULO = VEI.VEICULO)
               LEFT JOIN VEI_PROPOSTA PRO ON (PRO.EMPRESA = VEI.EMPRESA AND PRO.REVENDA = :revenda  AND PRO.PROPOSTA = :proposta)
               LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VEI.CHASSI)
               LEFT JOIN FAT_VENDEDOR FAT ON (FAT.EMPRESA = PRO.EMPRESA AND FAT.REVENDA = PRO.REVENDA AND FAT.VENDEDOR = PRO.VENDEDOR)
               LEFT JOIN CAC_CONTATO CON ON (CON.EMPRESA = VEI.EMPRESA AND CON.REVENDA = PRO.REVENDA AND CON.CONTATO = PRO.CONTATO)
               LEFT JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = CON.CLIENTE)
               LEFT JOIN GER_USUARIO U ON (U.USUARIO = VAE.USUARIO)
               WHERE VEI.EMPRESA = :empresa
                 AND VEI.VEICULO = :veiculo";
            }

            // The result maps onto AgendaEntregaVeiculosSelecionadoModel by alias, and Selecionar
            // then adds the checklist and the formatted date fields to it.
            return DbContext.Obter<AgendaEntregaVeiculosSelecionadoModel>(sql, new { empresa, revenda, veiculo, proposta });
        }

        public string ExcluirAgendaEntrega(ExcluirAgendaEntregaModel model)
        {
            // Deletes the schedule identified by empresa, revenda, the responsible user (looked up
            // by login) and the exact scheduled date/time. It then deletes the proposal's
            // checklist items of TIPO 'E'. The row is read back first, and a missing match gives
            // HTTP 412 before anything is deleted.
            string databaseType = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            
            // The timestamp is written as one literal from DataHoraPSql and appended to both the
            // lookup and the delete, so both compare against the same text.
            var dataHoraPrevista = CNPUtils.DataHoraPSql(model.DataHoraPrevista, databaseType);

            string sql = "SELECT DTA_ENTREGA_PREVISTA " +
                         $@" FROM VEI_AGENDA_ENTREGA
                             WHERE EMPRESA = :Empresa 
                             AND REVENDA = :Revenda   
                             AND USUARIO = (SELECT U.USUARIO FROM GER_USUARIO U WHERE LOGIN = :ResponsavelEntrega)
                             AND DTA_ENTREGA_PREVISTA = ";

            sql += dataHoraPrevista;

            // A non-empty result means a matching schedule exists. The responsible user is
            // resolved through GER_USUARIO.LOGIN, so the form sends the login rather than the user
            // id.
            if (!string.IsNullOrEmpty(DbContext.Obter<string>(sql, new { model.Empresa, model.Revenda, model.ResponsavelEntrega })))
            {
                sql = "DELETE FROM VEI_AGENDA_ENTREGA " +
                         $@" WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND USUARIO = (SELECT U.USUARIO FROM GER_USUARIO U WHERE LOGIN = :ResponsavelEntrega)
                AND DTA_ENTREGA_PREVISTA = ";

                sql += dataHoraPrevista;

                // The row count is checked only after the checklist step, so the checklist items
                // are removed before the method decides between success and failure.
                int numRegistros = DbContext.Execute(sql, new { model.Empresa, model.Revenda, model.ResponsavelEntrega });

                #region Validação do checkList
                sql = $@"SELECT PROPOSTA 
                    FROM VEI_PROPOSTA_CHECK_LIST
                    WHERE EMPRESA = :Empresa
                    AND REVENDA = :Revenda
                    AND PROPOSTA = :Proposta
                    AND TIPO = 'E'";

                // Returns the first PROPOSTA found, if any. HasValue just means the proposal has
                // at least one 'E' item to delete.
                var checkList = DbContext.ExecuteScalar<int?>(sql, new { model.Empresa, model.Revenda, model.Proposta });

                if (checkList.HasValue)
                {
                    sql = $@"DELETE FROM VEI_PROPOSTA_CHECK_LIST
                    WHERE EMPRESA = :Empresa
                    AND REVENDA = :Revenda
                    AND PROPOSTA = :Proposta
                    AND TIPO = 'E'";

                    DbContext.Execute(sql, new { model.Empresa, model.Revenda, model.Proposta });
                }
                #endregion

                // Success when at least one schedule row was deleted. The label is fixed text
                // placed into the message.
                if (numRegistros > 0)
                {
                    return $"{"Agendamento de Entrega de Veículo"} excluído(s) com sucesso!";
                }
                else
                {
                    throw new BeltaroException($"Nenhum registro excluído.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }
            else
            {
                throw new BeltaroException($"Nenhum registro encontrado para exclusão.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        public MessageDlg DicionarioMessage(int idValidacao, DialogResponse dialogoConfirmacaoResposta)
        {
            // Only one dialog is defined, the delivery confirmation question with index 1.
            // idValidacao 0 returns it directly; any other value looks it up by Index and writes
            // the user's answer onto it, even though the constructor already received that answer.
            List<MessageDlg> lMessageDlg = new List<MessageDlg>();

            var item = new MessageDlg(1, "Confirmar esta Entrega?", DialogButton.YesNo, dialogoConfirmacaoResposta);

            lMessageDlg.Add(item);

            if (idValidacao == 0)
            {
                return item;
            }
            else
            {
                MessageDlg message = lMessageDlg.Find(x => x.Index == idValidacao);

                message.RespostaUsuario = dialogoConfirmacaoResposta;

                return message;
            }
        }

        /// <summary>
        /// Confirmar Entrega do veículo
        /// </summary>
        /// <param name="request"></param>
        /// <param name="messageDlg"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        public object ConfirmarEntrega(ConfirmarEntregaRequest request, MessageDlg messageDlg)
        {
            // The transaction opens here and is passed to the other overload, which does all the
            // work inside it.
            var transaction = DbContext.BeginTrasaction();

            try
            {
                // Commits only when the overload returns normally. When the answer is not Yes it
                // returns null, and the commit still runs with nothing written.
                var retorno = ConfirmarEntrega(request, messageDlg, transaction);

                transaction.Commit();

                return retorno;
            }
            catch (BeltaroException ex)
            {
                // On a BeltaroException the work is rolled back and rethrown with the same message
                // and status, with the request attached as source. The rethrow starts a new stack
                // trace.
                transaction.Rollback();

                throw new BeltaroException(ex.Message, statusCode: ex.GetStatusCode(), source: request);
            }
        }

        public object ConfirmarEntrega(ConfirmarEntregaRequest request, MessageDlg messageDlg, IDbTransaction transaction)
        {
            // Returns null when the user answered anything but Yes. Otherwise it stamps
            // DTA_CONFIRMACAO_ENTREGA with the current time and runs the periodic calculation for
            // the chassis. A schedule already confirmed is rejected before the answer is looked
            // at.
            string forma = "";

            // Returned as GrupoManutencao in the result.
            int TipoGrupoKmRev = 2; // 2 - grupo de manutenção

            var codEmpresa = DbContext.Obter<GerRevendaDadosMarcaModel>("select Marca,Tipo_Marca TipoMarca from ger_revenda where empresa = :Empresa " +
                " and revenda = :Revenda", new { request.Empresa, request.Revenda }, transaction);

            // The confirmation is looked up by proposal, so any schedule row of that proposal with
            // a confirmation date stops a second confirmation with HTTP 412 and the stored
            // date/time in the message.
            DateTime? DtaConfirmacaoEntrega = DbContext.ObterScalar<DateTime?>("select DTA_CONFIRMACAO_ENTREGA from VEI_AGENDA_ENTREGA where EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta", new { request.Empresa, request.Revenda, request.Proposta }, transaction);


            if (DtaConfirmacaoEntrega != null)
            {
                object objetoTran = request;

                throw new BeltaroException("Confirmação da entrega já realizada.[1179] - Data/Hora: " + DtaConfirmacaoEntrega.ToString(), statusCode: (int)HttpStatusCode.PreconditionFailed,source: objetoTran); 
            }

            var retorno = new
            {
                RetornoToken = "",
                RetornoChassi = "",
                RetornoBuscaMarket = "",
                RetornoBuscaCampanha = "",
                RetornoBuscaRecall = "",
                RetornoOrdemProducao = ""
            };

            if (messageDlg.RespostaUsuario == DialogResponse.Yes)
            {
                string sql = "";

                if (codEmpresa.Marca == "FORD" && codEmpresa.TipoMarca == "A")
                {
                    sql =
$@"select VEICULO from VEI_AGENDA_ENTREGA 
                                where EMPRESA = :Empresa
                                and REVENDA = :Revenda 
                                and USUARIO = :Usuario 
                                and VEICULO = :Veiculo
                                and SITUACAO = 'P'";

                    var veiculo = DbContext.ObterScalar<string>(sql, new { Empresa = request.Empresa, Revenda = request.Revenda, Usuario = request.Usuario, Veiculo = request.Veiculo }, transaction);

                    if (!string.IsNullOrEmpty(veiculo))
                    {
                        sql =
$@" select VENDEDOR_FORDFACIL 
  from FAT_VENDEDOR 
  where EMPRESA = :Empresa 
  and REVENDA = :Revenda 
  and USUARIO = :Usuario";

                        var vendedor = DbContext.ObterScalar<string>(sql, new { Empresa = request.Empresa, Revenda = request.Revenda, Usuario = request.Usuario }, transaction);

                        if (!string.IsNullOrEmpty(vendedor))
                        {
                            throw new BeltaroException("Ford fácil ainda não implementado.", statusCode: (int)HttpStatusCode.InternalServerError);
                        }
                        else
                        {
                            throw new BeltaroException($@"O responsável selecionado não possui Cod. FordFácil informado no cadastro de vendedores.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                        }
                    }
                    else
                    {
                        throw new BeltaroException($@"Código do veiculo não informado", statusCode: (int)HttpStatusCode.PreconditionFailed);
                    }
                }
                else
                {
                    // A chassis is required. The follow-up sheet is read only when EXCLUIDO is 'N'
                    // or NULL, and its KmAtual, or 0 when null, is passed to the calculation.
                    if (!string.IsNullOrEmpty(request.Chassi))
                    {
                        sql =
    $@"SELECT * FROM OFI_FICHA_SEGUIMENTO 
      WHERE Chassi = :Chassi 
      and(EXCLUIDO = 'N' or EXCLUIDO is null)";

                        var fichaSeguimento = DbContext.Obter<OfiFichaSeguimento>(sql, new { request.Chassi }, transaction);

                        fichaSeguimento.GrupoManutencao = TipoGrupoKmRev;

                        // The same timestamp is written to the table and returned to the caller,
                        // so both see the same value.
                        DtaConfirmacaoEntrega = DateTime.Now;

                        sql =
$@"update veI_agenda_entrega
                                set DTA_CONFIRMACAO_ENTREGA = :DtaConfirmacaoEntrega
                                Where empresa = :empresa
                                and revenda = :revenda
                                and proposta = :proposta";

                        // Every schedule row of the proposal gets the stamp, because the update's
                        // WHERE names only empresa, revenda and proposta.
                        DbContext.Execute(sql, new { DtaConfirmacaoEntrega, request.Empresa, request.Revenda, request.Proposta }, transaction);

                        // The calculation shares this transaction, so an exception it raises as a
                        // BeltaroException rolls back the confirmation in the outer overload.
                        var calculaPeriodo = new CalculaPeriodicoTransacionada(this.DbContext, transaction);

                        forma = calculaPeriodo.CalculaPeriodicos(request.Empresa, request.Revenda, fichaSeguimento.Chassi,
                            fichaSeguimento.KmAtual.GetValueOrDefault(0),
                            "",
                            "",
                            "",
                            null,
                            false);
                    }
                    else
                        throw new BeltaroException($@"Nenhum registro foi encontrado para as opções informadas.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }
            else
            {
                return null;
            }

            // ForcaAM carries the string returned by CalculaPeriodicos.
            return new { DtaConfirmacaoEntrega = DtaConfirmacaoEntrega, Usuario = request.Usuario, GrupoManutencao = TipoGrupoKmRev, ForcaAM = forma };
        }

        /// <summary>
        /// Alteração/Inserção do modelo selecionado
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        public string BotaoOkClick(InserirOkModel model,string PerguntaConfirmarAgendamento = null)
        {
            // Validates the form's schedule and saves it through GravaAgenda. The checks run in
            // this order: past date without permission 580, required fields, vehicle existence,
            // weekend rule, Sunday/holiday rule, minimum date, maintenance group, latest
            // open-order date. The closed-agenda check then decides whether to save, ask for
            // confirmation or refuse.
            string mensagem = "";

            string Req = "";

            // Checks permission 69 whatever the variable name says. It decides whether a closed
            // agenda can be overridden after confirmation.
            bool funcao580 = new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 69);

            // The brand code and type of the screen's empresa/revenda drive the maintenance-group
            // rule below.
            var consultaGerRevenda = new GerRevendaModulo(model.Empresa, model.Revenda);

            string marca = consultaGerRevenda.Marca;
            string tipoMarca = consultaGerRevenda.TipoMarca;

            // All three start at the current time but are replaced before use.
            // selecionaPrevisaoEntrega is the date/time that the weekday, minimum-date, open-order
            // and closed-agenda checks compare.
            DateTime selecionaPrevisaoEntrega = DateTime.Now, selecionaPrevisaoEntregaData = DateTime.Now, selecionaPrevisaoEntregaHora = DateTime.Now;

            // Auxiliar
            selecionaPrevisaoEntregaData = model.Agendamento.PrevisaoEntregaData.Value.Date;
            // PrevisaoEntregaData must have a value. The hour text is parsed with pt-BR rules, and
            // only its hour and minute are added to the date, so date D with '14:35:50' gives D
            // 14:35:00.
            selecionaPrevisaoEntregaHora = new DateTimeBeltaro(model.Agendamento.PrevisaoEntregaHora, "pt-Br").ToDateTime();
            selecionaPrevisaoEntrega = selecionaPrevisaoEntregaData.AddHours(selecionaPrevisaoEntregaHora.Hour).AddMinutes(selecionaPrevisaoEntregaHora.Minute);

            // When only the date came in, PrevisaoEntrega becomes that date at midnight. The next
            // check then compares midnight with now, so a schedule for today itself needs
            // permission 580.
            if (model.Agendamento.PrevisaoEntrega == null && model.Agendamento.PrevisaoEntregaData != null)
            {
                model.Agendamento.PrevisaoEntrega = model.Agendamento.PrevisaoEntregaData.GetValueOrDefault().Date;
            }

            // Sem a função 580, não permite previsão de entrega anterior à data atual
            if (!new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 580) && (DateTime.Compare(model.Agendamento.PrevisaoEntrega.GetValueOrDefault(), DateTime.Now) < 0))
            {
                throw new BeltaroException("Usuário não possui permissão (função 580) para agendar data de entrega inferior a data de processamento.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // Missing fields are collected into one message, and the trailing ', ' is removed
            // before throwing. For example: 'Informações Obrigatórias: Responsável pela entrega,
            // Hora Previsão Entrega'.
            if (model.Agendamento.ResponsavelEntregaUsuario == null)
            {
                mensagem += "Responsável pela entrega, ";
            }
            if (model.Agendamento.PrevisaoEntrega == null || model.Agendamento.PrevisaoEntrega == DateTime.MinValue)
            {
                mensagem += "Previsão Entrega (580), ";
            }
            if (string.IsNullOrEmpty(model.Agendamento.PrevisaoEntregaHora))
            {
                mensagem += "Hora Previsão Entrega, ";
            }
            if (!string.IsNullOrEmpty(mensagem))
            {
                throw new BeltaroException($@"Informações Obrigatórias: {mensagem.Substring(0, mensagem.Length - 2)}", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // Returns the vehicle with the revenda's scheduling parameters and the calendar row
            // for PrevisaoEntrega attached by LEFT JOIN. The calendar is matched on
            // PrevisaoEntrega as bound, which is midnight when only a date came in.
            // DataEntregaPrevista is the vehicle's existing schedule, if any.
            Req =
 $@"SELECT V.VEICULO Veiculo,
                      VP.CONSIDERAR_FINAL_SEMANA ConsiderarFinalDeSemana,
                      VP.BLOQ_ENTREGA_DOMINGO_FERIADO ParFeriado,
                      VP.MINIMO_HORAS_AGENDAMENTO MinimoHorasAgendamento,
                      VP.DTA_ULTIMA_AGENDA DataUltimaAgenda,
                      CAL.TIPO_DA_DATA Feriado,
                      FICHA.GRUPO_MANUTENCAO GrupoManutencao,
                      AGE.DTA_ENTREGA_PREVISTA DataEntregaPrevista
               FROM VEI_VEICULO V
                    LEFT JOIN VEI_PARAMETRO VP ON (VP.EMPRESA = :Empresa AND VP.REVENDA = :Revenda)
                    LEFT JOIN GER_CALENDARIO CAL ON (CAL.EMPRESA = :Empresa AND CAL.REVENDA = :Revenda AND CAL.DTA_CALENDARIO = :PrevisaoEntrega)
                    LEFT JOIN OFI_FICHA_SEGUIMENTO FICHA ON (FICHA.EMPRESA = V.EMPRESA AND FICHA.CHASSI = V.CHASSI)
                    LEFT JOIN VEI_AGENDA_ENTREGA AGE ON (AGE.EMPRESA = V.EMPRESA AND AGE.VEICULO = V.VEICULO)
               WHERE V.EMPRESA = :Empresa
                 AND V.VEICULO = :CodigoVeiculo";

            var objetoAtualizacao = DbContext.Obter<InserirOkConsultaSqlModel>(Req, new { model.Empresa, model.Revenda, model.Agendamento.CodigoVeiculo, model.Agendamento.PrevisaoEntrega });

            // An empty Veiculo means no vehicle matched the code in the screen's empresa.
            if (string.IsNullOrEmpty(objetoAtualizacao.Veiculo))
            {
                throw new BeltaroException($"Veículo inexistente.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // Não deixa escolher sábado ou domingo
            if (!new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 380))
            {
                if (objetoAtualizacao.ConsiderarFinalDeSemana == "S")
                {
                    if (selecionaPrevisaoEntrega.DayOfWeek == DayOfWeek.Sunday ||
                      selecionaPrevisaoEntrega.DayOfWeek == DayOfWeek.Saturday)
                    {
                        throw new BeltaroException($"Não é permitido selecionar data que seja Final de Semana no campo 'Previsão Entrega'.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                    }
                }
            }

            // Valida selecao de data para domingo ou feriados.
            if (objetoAtualizacao.ParFeriado == "S")
            {
                if (selecionaPrevisaoEntrega.DayOfWeek == DayOfWeek.Sunday)
                {
                    throw new BeltaroException($"Não é permitido agendamento no Domingo.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
                if (objetoAtualizacao.Feriado == "F")
                {
                    throw new BeltaroException($"Não é permitido agendamentos em Feriados.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }

            if (!new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 380))
            {
                // Needs both the parameter and the form's DataMinAgendamento, which Selecionar
                // fills. For an edit ('A') the check runs only if the date/time changed and
                // compares dates only, so an edit to any time on the minimum day passes. Other
                // operations compare the full date and time.
                if (objetoAtualizacao.MinimoHorasAgendamento != null && model.Agendamento.DataMinAgendamento != null)
                {
                    if (model.Operacao != ' ' && model.Operacao == 'A')
                    {
                        if (DateTime.Compare(selecionaPrevisaoEntrega, objetoAtualizacao.DataEntregaPrevista) != 0)
                        {
                            if (DateTime.Compare(selecionaPrevisaoEntrega.Date, model.Agendamento.DataMinAgendamento.Value.Date) < 0)
                            {
                                throw new BeltaroException($"Data/Hora Previsão Entrega menor que Data/Hora Mínima para Agendamento", statusCode: (int)HttpStatusCode.PreconditionFailed);
                            }
                        }
                    }
                    else
                    {
                        if (DateTime.Compare(selecionaPrevisaoEntrega, model.Agendamento.DataMinAgendamento.Value) < 0)
                        {
                            throw new BeltaroException($"Data/Hora Previsão Entrega menor que Data/Hora Mínima para Agendamento", statusCode: (int)HttpStatusCode.PreconditionFailed);
                        }
                    }
                }
            }

            // For one brand code and type, a vehicle without GRUPO_MANUTENCAO on its follow-up
            // sheet is refused unless the user holds permission 397.
            if (marca == "RENNOTIA" && tipoMarca == "C")
            {
                if (!new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 397))
                {
                    if (objetoAtualizacao.GrupoManutencao == null)
                    {
                        throw new BeltaroException($"Campo requirido não informado. [Grupo Manutenção]", statusCode: (int)HttpStatusCode.PreconditionFailed);
                    }
                }
            }

            // DataMaiorPrev and Mensagem come from the form. A chosen date/time earlier than
            // DataMaiorPrev is refused with that text unless the user holds permission 409.
            if (model.Agendamento.DataMaiorPrev != null && model.Agendamento.DataMaiorPrev != DateTime.MinValue)
            {
                if (model.Agendamento.PrevisaoEntrega != null)
                {
                    if (DateTime.Compare(model.Agendamento.DataMaiorPrev.GetValueOrDefault(), selecionaPrevisaoEntrega) > 0)
                    {
                        if (!new FuncoesGerais().PermissaoFuncao(model.UsuarioAplicacao, 409))
                        {
                            throw new BeltaroException($"{model.Agendamento.Mensagem}", statusCode: (int)HttpStatusCode.PreconditionFailed);
                        }
                    }
                }
            }

            // The transaction opens only after the read-only checks. GravaAgenda receives it, so
            // it neither opens nor commits its own, and this method commits once at the end.
            var transaction = DbContext.BeginTrasaction();

            #region Momento de verificar se é preciso ser autorizado pelo responsável de acordo com os dias disponíveis para agendamento.
            // DTA_ULTIMA_AGENDA is the last day of the open agenda. Any moment from midnight of
            // the day after it onward is saved directly: with last day D, D+1 08:00 is saved,
            // while D 23:00 counts as closed. A null value also takes the closed path.
            if (objetoAtualizacao.DataUltimaAgenda != null && DateTime.Compare(selecionaPrevisaoEntrega, objetoAtualizacao.DataUltimaAgenda.GetValueOrDefault().AddDays(1)) == 0)
            {
                GravaAgenda(model, ref mensagem, transaction);
            }
            else if (objetoAtualizacao.DataUltimaAgenda != null && DateTime.Compare(selecionaPrevisaoEntrega, objetoAtualizacao.DataUltimaAgenda.GetValueOrDefault().AddDays(1)) > 0)
            {
                GravaAgenda(model, ref mensagem, transaction);
            }
            else if (funcao580)
            {
                // On a closed agenda with permission 69, the first call rolls back and throws a
                // PerguntaSimNao dialog as source. A later call with 'S' saves; any other answer
                // cancels with HTTP 412.
                if (string.IsNullOrEmpty(PerguntaConfirmarAgendamento))
                {
                    DbContext.RollbackTransaction(transaction);
                    throw new BeltaroException($"Operação necessita de confirmação", "", statusCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, source: ConfiguracoesComunsDeDialogo.PerguntaSimNao("A agenda já esta fechada para esta data. Confirma este agendamento ?"));
                }
                else
                {
                    if (PerguntaConfirmarAgendamento == "S")
                    {
                        GravaAgenda(model, ref mensagem, transaction);
                    }
                    else
                    {
                        DbContext.RollbackTransaction(transaction);
                        throw new BeltaroException($"Operação cancelada.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                    }
                }
            }
            else
            {
                // Without permission 69, a closed agenda is refused outright.
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException($"A agenda já esta fechada para esta data. \r\nUsuário não possui permissão para esta função.\r\nFunção [69]", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
            #endregion

            DbContext.CommitTransaction(transaction);

            // Returns mensagem, which GravaAgenda receives by reference and passes on to the SMS
            // step.
            return mensagem;
        }

        /// <summary>
        /// Grava o agendamento de entrega do veículo.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="mensagem"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        public void GravaAgenda(InserirOkModel model, ref string mensagem, DbTransaction transaction= null)
        {
            // Writes the schedule row, as an insert or an update depending on model.Operacao, plus
            // related records: an optional backup contact, post-sale contact closing, follow-up
            // sheet fields, the periodic calculation and the sales integration. It uses the given
            // transaction or opens one, and commits only one it opened.
            bool criarTransacao = false, gerarChecklist = true, gerarBackupProposta = false, possuiCRP = false, modificouData = false;

            DateTime modificarPrevisao = DateTime.MinValue;

            bool barConfirma = false, atualizarSales = false, atualizarSalesMercosul = false;

            // Agendamento's empresa and revenda locate the schedule, while model.Empresa and
            // model.Revenda are the screen's pair. The two are used side by side in the queries
            // below.
            int empresa = model.Agendamento.Empresa, revenda = model.Agendamento.Revenda;

            int Tipo = 0, SubTipo = 0, Origem = 0;
            Int64 contatoPosVenda = 0;
            DateTime DataHoraInicio = DateTime.Now;
            bool gerarChecklistEntrega = false;

            var frmAgendaEntregaVeiculos = new FuncoesGerais();

            var globalRevenda = new FuncoesGeraisBDModulo();

            var consultaGerRevenda = new GerRevendaModulo(model.Empresa, model.Revenda);

            var databaseType = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // criarTransacao records ownership, so the rollbacks and the final commit that depend
            // on it touch only a transaction this method opened.
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                criarTransacao = true;
            }

            var PrevisaoEntregaDataHora = model.Agendamento.PrevisaoEntregaData.GetValueOrDefault();

            // Same merge as in BotaoOkClick: only the hour and minute of the parsed text are added
            // to PrevisaoEntregaData.
            var PrevisaoEntregaHora = new DateTimeBeltaro(model.Agendamento.PrevisaoEntregaHora, "pt-Br").ToDateTime();


            #region Unifica hora e data
            PrevisaoEntregaDataHora = PrevisaoEntregaDataHora.AddHours(PrevisaoEntregaHora.Hour).AddMinutes(PrevisaoEntregaHora.Minute);
            #endregion

            // Reads, in one query, the contact parameters of the scheduling revenda and whether
            // the responsible user already has a vehicle scheduled at this exact date/time
            // (VAE.VEICULO not null). It also reads the multi-empresa flag, a usage type, the
            // seller's department and the proposal's contact.
            var Req =
$@"SELECT CAC.VINCULAR_AGENDAS VincularAgendas,
                      VAE.VEICULO Veiculo,
                      VP.AGENDA_ENTREGA_MULTI_EMP AgendaEntregaMultiEmp,
                      OFITIPO.TIPO_USO TipoUso,
                      VEIP.GERAR_AGENDA_ENTREGA GerarAgendaEntrega,
                      FAT.DEPARTAMENTO DepartamentoUsuario,
                      VPROP.CONTATO Contato
               FROM CAC_PARAMETRO CAC
               LEFT JOIN VEI_AGENDA_ENTREGA VAE ON (VAE.EMPRESA = :EmpresaSel AND VAE.REVENDA = :RevendaSel AND USUARIO = :ResponsavelEntregaUsuario AND DTA_ENTREGA_PREVISTA = {CNPUtils.DataHoraPSql(PrevisaoEntregaDataHora, databaseType)})
               LEFT JOIN VEI_PARAMETRO VP ON (VP.EMPRESA = CAC.EMPRESA AND VP.REVENDA = CAC.REVENDA)
               LEFT JOIN VEI_PARAMETRO VEIP ON (VP.EMPRESA = :Empresa AND VP.REVENDA = :Revenda)
               LEFT JOIN OFI_TIPO_USO_VEICULO OFITIPO ON (OFITIPO.EMPRESA = CAC.EMPRESA AND OFITIPO.REVENDA = CAC.REVENDA)
               LEFT JOIN FAT_VENDEDOR FAT ON (FAT.EMPRESA = :EmpresaSel AND FAT.REVENDA = :RevendaSel AND FAT.USUARIO = :UsuarioAplicacao)
               LEFT JOIN VEI_PROPOSTA VPROP ON (VPROP.EMPRESA = :EmpresaSel AND VPROP.REVENDA = :RevendaSel AND VPROP.PROPOSTA = :Proposta)
               WHERE CAC.EMPRESA = :EmpresaSel
                 AND CAC.REVENDA = :RevendaSel";

            // The scheduling pair is bound as EmpresaSel and RevendaSel, and the screen's pair as
            // Empresa and Revenda, so the query can mix both.
            var buscaAgendaPrevisaoEntrega = DbContext.Obter<GravaAgendaConsultaSQLModel>(
                      Req, new
                      {
                          EmpresaSel = model.Agendamento.Empresa,
                          RevendaSel = model.Agendamento.Revenda,
                          model.Agendamento.ResponsavelEntregaUsuario,
                          model.Agendamento.Proposta,
                          model.Empresa,
                          model.Revenda,
                          model.UsuarioAplicacao,

                      }, transaction);

            // VINCULAR_AGENDAS 'S' turns on the backup contact written through
            // GravaContatoAgendaEntrega and the closing of that contact once a delivery date is
            // present.
            if (!string.IsNullOrEmpty(buscaAgendaPrevisaoEntrega.VincularAgendas) && buscaAgendaPrevisaoEntrega.VincularAgendas.Equals("S"))
            {
                gerarBackupProposta = true;
            }

            // A vehicle already held by the same user at the same date/time blocks the save with
            // HTTP 412. The rollback happens here only when this method owns the transaction.
            if (!string.IsNullOrEmpty(buscaAgendaPrevisaoEntrega.Veiculo))
            {
                if (criarTransacao)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                throw new BeltaroException($@"Já existe veículo agendado para este usuário nesta mesma data/hora prevista [{buscaAgendaPrevisaoEntrega.Veiculo}].", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            if (model.Operacao.Equals("I") && buscaAgendaPrevisaoEntrega.GerarAgendaEntrega == "S")
            {
                barConfirma = true;
            }

            // When a row already exists at the same key, it becomes the base, so fields not set
            // below (DataPrevisaoAuto, the confirmation fields, EntregaTecnica) keep their stored
            // values. Otherwise a blank model is used.
            Req =
$@"SELECT EMPRESA Empresa,
                REVENDA Revenda,
                USUARIO Usuario,
                DTA_ENTREGA_PREVISTA DataEntregaPrevista,
                VEICULO Veiculo,
                PROPOSTA Proposta,
                DTA_ENTREGA_REAL DataEntregaReal,
                SITUACAO Situacao,
                TIPO_VENDA TipoVenda,
                OBSERVACAO Observacao,
                EMPRESA_ENTREGA EmpresaEntrega,
                REVENDA_ENTREGA RevendaEntrega,
                DTA_PREVISAO_AUTO DataPrevisaoAuto,
                DTA_CONFIRMACAO_ENTREGA DataConfirmacaoEntrega,
                USU_CONFIRMACAO_ENTREGA UsuConfirmacaoEntrega,
                DTA_ENTREGA_PREVISTA_ORI DataEntregaPrevistaOri,
                ENTREGA_TECNICA EntregaTecnica
         FROM VEI_AGENDA_ENTREGA
         WHERE EMPRESA = :Empresa
           AND REVENDA = :Revenda
           AND USUARIO = :ResponsavelEntregaUsuario
           AND DTA_ENTREGA_PREVISTA = {CNPUtils.DataHoraPSql(PrevisaoEntregaDataHora, databaseType)}";

            // modificarPrevisao takes the stored delivery date of an existing row, or stays
            // MinValue, so a first delivery date always counts as a change below.
            var atualizaAgendaModel = DbContext.Obter<AtualizaAgendaModel>(Req, new { model.Empresa, model.Revenda, model.Agendamento.ResponsavelEntregaUsuario }, transaction);

            // Necessário para manter o script ao não retornar nada em um Obter<>
            if (atualizaAgendaModel == null)
                atualizaAgendaModel = new AtualizaAgendaModel();
            else
                modificarPrevisao = atualizaAgendaModel.DataEntregaReal.GetValueOrDefault();

            // Uses PrevisaoEntrega, falling back to PrevisaoEntregaData, and is bound as
            // dataPrevistaAnt to find the row an update replaces.
            DateTime dataEntregaPrevistaNova = model.Agendamento.PrevisaoEntrega.GetValueOrDefault(model.Agendamento.PrevisaoEntregaData.Value);

            atualizaAgendaModel.Empresa = model.Agendamento.Empresa;
            atualizaAgendaModel.Revenda = model.Agendamento.Revenda;

            // Truncating to the date before adding hour and minute drops any seconds or time
            // already present on PrevisaoEntregaData.
            atualizaAgendaModel.DataEntregaPrevista = model.Agendamento.PrevisaoEntregaData.Value.Date; // Trunca o objeto, pois peguei apenas a Hora e Minuto.

            var auxiliar = new DateTimeBeltaro(model.Agendamento.PrevisaoEntregaHora, "pt-Br").ToDateTime(); // Pega a Hora e Minuto

            // Unifica tudo.
            atualizaAgendaModel.DataEntregaPrevista = atualizaAgendaModel.DataEntregaPrevista
                .AddHours(auxiliar.Hour)
                .AddMinutes(auxiliar.Minute);

            // The original scheduled date is set once. Later saves load it from the existing row
            // and keep it.
            if (atualizaAgendaModel.DataEntregaPrevistaOri == null)
            {
                atualizaAgendaModel.DataEntregaPrevistaOri = atualizaAgendaModel.DataEntregaPrevista;
            }

            if (gerarBackupProposta)
            {
                // The backup contact is dated with PrevisaoEntrega, which must have a value on
                // this path.
                GravaContatoAgendaEntrega(atualizaAgendaModel.Empresa, atualizaAgendaModel.Revenda,
                    buscaAgendaPrevisaoEntrega.Contato, buscaAgendaPrevisaoEntrega.DepartamentoUsuario,
                    model.UsuarioAplicacao, model.Agendamento.PrevisaoEntrega.Value, model.Agendamento.Observacao,
                    transaction);
            }

            if (model.Agendamento.DataEntrega != null)
            {
                atualizaAgendaModel.DataEntregaReal = model.Agendamento.DataEntrega;
            }

            // KM_MEDIA_AGENDA 'S' makes a positive KmMedia mandatory. This rollback runs whether
            // or not this method opened the transaction.
            if (DbContext.ExecuteScalar<string>("SELECT KM_MEDIA_AGENDA FROM VEI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { model.Empresa, model.Revenda }, transaction).Equals("S"))
            {
                if (model.Agendamento.KmMedia <= 0)
                {
                    DbContext.RollbackTransaction(transaction);
                    throw new BeltaroException($"[Erro 2565] Para gravar a entrega do veículo, informe a KM média!", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }

            // No actual delivery date gives situation 'P'. If the empresa's key lists CRP, the
            // proposal contact's post-sale record is then closed as Desmarcado and checklist
            // generation is switched off. A delivery date gives situation 'E', closes the backup
            // contact when enabled, and sets modificouData when the date differs from the stored
            // one.
            if (atualizaAgendaModel.DataEntregaReal == null)
            {
                atualizaAgendaModel.Situacao = "P";
                possuiCRP = this.VerificaCRP(model.Empresa, transaction);
                if (possuiCRP)
                {
                    new GravaContatoPosVenda().FechaContatoPosVenda(atualizaAgendaModel.Empresa, atualizaAgendaModel.Revenda, (int) buscaAgendaPrevisaoEntrega.Contato, (int) TipoStatusContatoPosVendaVeiculo.Desmarcado, transaction);
                    gerarChecklist = false;
                }
            }
            else
            {
                atualizaAgendaModel.Situacao = "E";
                if (!(gerarChecklist) & possuiCRP)
                {
                    gerarChecklistEntrega = true;
                }
                if (gerarBackupProposta)
                {
                    FechaContatoAgendaEntrega(atualizaAgendaModel.Empresa, atualizaAgendaModel.Revenda, buscaAgendaPrevisaoEntrega.Contato, atualizaAgendaModel.DataEntregaReal.Value,
                    transaction);
                }
                if (DateTime.Compare(modificarPrevisao, atualizaAgendaModel.DataEntregaReal.Value) != 0)
                {
                    modificouData = true;
                }
            }

            // ResponsavelEntregaUsuario must have a value; BotaoOkClick refuses a null one before
            // reaching this point.
            atualizaAgendaModel.Usuario = model.Agendamento.ResponsavelEntregaUsuario.Value;
            atualizaAgendaModel.Veiculo = model.Agendamento.CodigoVeiculo;
            atualizaAgendaModel.Proposta = model.Agendamento.Proposta;
            atualizaAgendaModel.TipoVenda = model.Agendamento.TipoVenda;
            atualizaAgendaModel.Observacao = model.Agendamento.Observacao;

            // With AGENDA_ENTREGA_MULTI_EMP 'S', the delivery location is the screen's
            // empresa/revenda. Otherwise it keeps what the existing row had, which is null for a
            // new row.
            if (buscaAgendaPrevisaoEntrega.AgendaEntregaMultiEmp == "S")
            {
                atualizaAgendaModel.EmpresaEntrega = model.Empresa;
                atualizaAgendaModel.RevendaEntrega = model.Revenda;
            }

            // 'I' inserts a row with every column. Any other value updates the row found by
            // empresa, revenda and dataPrevistaAnt, and that update can also move
            // DTA_ENTREGA_PREVISTA to the new value.
            if (model.Operacao.Equals('I'))
            {
                Req =
$@"INSERT INTO VEI_AGENDA_ENTREGA (EMPRESA,
                                            REVENDA,
                                            USUARIO,
                                            DTA_ENTREGA_PREVISTA,
                                            VEICULO,
                                            PROPOSTA,
                                            DTA_ENTREGA_REAL,
                                            SITUACAO,
                                            TIPO_VENDA,
                                            OBSERVACAO,
                                            EMPRESA_ENTREGA,
                                            REVENDA_ENTREGA,
                                            DTA_PREVISAO_AUTO,
                                            DTA_CONFIRMACAO_ENTREGA,
                                            USU_CONFIRMACAO_ENTREGA,
                                            DTA_ENTREGA_PREVISTA_ORI,
                                            ENTREGA_TECNICA)
                                    VALUES (:Empresa,
                                            :Revenda,
                                            :Usuario,
                                            :DataEntregaPrevista,
                                            :Veiculo,
                                            :Proposta,
                                            :DataEntregaReal,
                                            :Situacao,
                                            :TipoVenda,
                                            :Observacao,
                                            :EmpresaEntrega,
                                            :RevendaEntrega,
                                            :DataPrevisaoAuto,
                                            :DataConfirmacaoEntrega,
                                            :UsuConfirmacaoEntrega,
                                            :DataEntregaPrevistaOri,
                                            :EntregaTecnica)";
            }
            else
            {
                Req =
$@"UPDATE VEI_AGENDA_ENTREGA SET USUARIO = :Usuario,
                                          VEICULO = :Veiculo,
                                          PROPOSTA = :Proposta,
                                          DTA_ENTREGA_REAL = :DataEntregaReal,
                                          SITUACAO = :Situacao,
                                          TIPO_VENDA = :TipoVenda,
                                          OBSERVACAO = :Observacao,
                                          EMPRESA_ENTREGA = :EmpresaEntrega,
                                          REVENDA_ENTREGA = :RevendaEntrega,
                                          DTA_PREVISAO_AUTO = :DataPrevisaoAuto,
                                          DTA_CONFIRMACAO_ENTREGA = :DataConfirmacaoEntrega,
                                          USU_CONFIRMACAO_ENTREGA = :UsuConfirmacaoEntrega,
                                          DTA_ENTREGA_PREVISTA = :DataEntregaPrevista,
                                          DTA_ENTREGA_PREVISTA_ORI = :DataEntregaPrevistaOri,
                                          ENTREGA_TECNICA = :EntregaTecnica
                                    WHERE EMPRESA = :Empresa
                                      AND REVENDA = :Revenda
                                      AND DTA_ENTREGA_PREVISTA = :dataPrevistaAnt";
            }

            // One parameter object serves both statements. The insert does not reference
            // dataPrevistaAnt.
            DbContext.Execute(Req,
              new
              {
                  atualizaAgendaModel.Empresa,
                  atualizaAgendaModel.Revenda,
                  atualizaAgendaModel.Usuario,
                  atualizaAgendaModel.DataEntregaPrevista,
                  atualizaAgendaModel.Veiculo,
                  atualizaAgendaModel.Proposta,
                  atualizaAgendaModel.DataEntregaReal,
                  atualizaAgendaModel.Situacao,
                  atualizaAgendaModel.TipoVenda,
                  atualizaAgendaModel.Observacao,
                  atualizaAgendaModel.EmpresaEntrega,
                  atualizaAgendaModel.RevendaEntrega,
                  atualizaAgendaModel.DataPrevisaoAuto,
                  atualizaAgendaModel.DataConfirmacaoEntrega,
                  atualizaAgendaModel.UsuConfirmacaoEntrega,
                  atualizaAgendaModel.DataEntregaPrevistaOri,
                  atualizaAgendaModel.EntregaTecnica,
                  dataPrevistaAnt = dataEntregaPrevistaNova
              }, transaction);

            // The sales-integration flags are read per brand code of the screen's revenda. The
            // integration itself runs only when one is on and the delivery date changed.
            if (consultaGerRevenda.Marca.Equals("CHRY") || (consultaGerRevenda.Marca.Equals("JEEP")))
            {
                atualizarSales = new ChrParametroModulo().UtilizaSalesForceChr(model.Empresa, model.Revenda);
            }
            if (consultaGerRevenda.Marca.Equals("RENA"))
            {
                RenParametroModulo renParametroModulo = new RenParametroModulo();

                atualizarSalesMercosul = renParametroModulo.UtilizaSalesForceFull(model.Empresa, model.Revenda);
            }

            if ((atualizarSales | atualizarSalesMercosul) & modificouData)
            {
                // IntegraSales looks the brand up again and dispatches on it.
                IntegraSales(model.Empresa, model.Revenda, atualizaAgendaModel.Veiculo, atualizaAgendaModel.Proposta, transaction);
            }
            if (gerarChecklistEntrega)
            {
                if (buscaAgendaPrevisaoEntrega.Contato != 0)
                {
                    if (buscaAgendaPrevisaoEntrega.Contato != contatoPosVenda)
                    {
                        contatoPosVenda = buscaAgendaPrevisaoEntrega.Contato;
                    }
                }

                GravaContatoPosVenda GravacaoContato = new GravaContatoPosVenda();

                try
                {
                    GravacaoContato.GravaContatoPV(model.Empresa, model.Revenda, model.Agendamento.Cliente, contatoPosVenda, model.UsuarioAplicacao,
                      "V", transaction);
                }
                catch (Exception)
                {
                    DbContext.RollbackTransaction(transaction);
                    throw new BeltaroException($"Erro ao gravar o contato pós venda.",statusCode: (int)HttpStatusCode.PreconditionFailed);
                }

                if (frmAgendaEntregaVeiculos.SMSCliente(model.Empresa, model.Revenda, model.Agendamento.Cliente, ref Tipo, ref SubTipo, ref Origem, transaction))
                {
                    // Envia SMS de confirmação
                    frmAgendaEntregaVeiculos.GeraContatoSMS(model.Empresa, model.Revenda, model.Agendamento.Cliente, model.UsuarioAplicacao, Tipo, SubTipo, Origem, "T", "", false, null, null, null, empresa, revenda, atualizaAgendaModel.Proposta, mensagem, transaction);
                }

            }


            // Updates the follow-up sheet found by chassis. The delivery date is the form's value,
            // and null clears it. The usage type comes from the form, or from the value read
            // earlier when the form leaves it empty; a non-numeric form value makes int.Parse
            // throw.
            var fichaSeguimentoModel = new OfiFichaSeguimento { Chassi = model.Agendamento.Chassi };
            // Preenche dados de entrega
            if (model.Agendamento.DataEntrega == null)
            {
                fichaSeguimentoModel.DtaEntrega = null;
            }
            else
            {
                fichaSeguimentoModel.DtaEntrega = model.Agendamento.DataEntrega;
            }
            if (string.IsNullOrEmpty(model.Agendamento.TipoUso))
            {
                fichaSeguimentoModel.TipoUso = buscaAgendaPrevisaoEntrega.TipoUso;
            }
            else
            {
                fichaSeguimentoModel.TipoUso = int.Parse(model.Agendamento.TipoUso);
            }
            // KmMedia is copied from the form only with permission 216 and a positive value.
            if (frmAgendaEntregaVeiculos.PermissaoFuncao(model.UsuarioAplicacao, 216))
            {
                if (model.Agendamento.KmMedia > 0)
                {
                    fichaSeguimentoModel.KmMedia = model.Agendamento.KmMedia;
                }
            }

            Req =
$@"UPDATE OFI_FICHA_SEGUIMENTO
                    SET DTA_ENTREGA = :DtaEntrega,
                        TIPO_USO = :TipoUso,
                        KM_MEDIA = :KmMedia
                    WHERE CHASSI = :Chassi";

            // All three columns are written together, so each takes whatever value
            // fichaSeguimentoModel holds at this point.
            DbContext.Execute(Req, new { fichaSeguimentoModel.DtaEntrega, fichaSeguimentoModel.TipoUso, fichaSeguimentoModel.KmMedia, fichaSeguimentoModel.Chassi }, transaction);

            // The periodic calculation runs inside the same transaction with km 0, after the sheet
            // update, so it sees the new delivery date.
            var calculaPeriodo = new CalculaPeriodicoTransacionada(this.DbContext, transaction);
            calculaPeriodo.CalculaPeriodicos(
                model.Empresa, model.Revenda, fichaSeguimentoModel.Chassi, 0, "", "", "", null,
                false
                );

            if (contatoPosVenda != 0)
            {
                Req =
$@"SELECT GERAR_AGENDA_ENTREGA 
            FROM VEI_PARAMETRO
            WHERE EMPRESA = :Empresa 
              AND REVENDA = :Revenda";

                var auxiliarGerarAgenda = DbContext.Obter<string>(Req, new { model.Empresa, model.Revenda }, transaction);

                if (!string.IsNullOrEmpty(auxiliarGerarAgenda) && auxiliarGerarAgenda.Equals("S")
                     && atualizaAgendaModel.Proposta > 0 && !model.Operacao.Equals('A') && !barConfirma)
                {
                    new IntegraVeiculoServer().GravaAgendaEntrega(model.Empresa, model.Revenda, model.UsuarioAplicacao, atualizaAgendaModel.Proposta, atualizaAgendaModel.Veiculo, databaseType, DataHoraInicio, transaction);
                }
            }

            // Commits only a transaction opened here. A caller that passed its own transaction
            // commits it itself, as BotaoOkClick does.
            if (criarTransacao)
            {
                DbContext.CommitTransaction(transaction);
            }
        }

        /// <summary>
        /// Gera o contato de agenda de entrega de veículo.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="departamentoAplicacao"></param>
        /// <param name="usuarioAplicacao"></param>
        /// <param name="dataAgenda"></param>
        /// <param name="Observacao"></param>
        /// <param name="transaction"></param>
        public void GravaContatoAgendaEntrega(int empresa, int revenda, long contato, int departamentoAplicacao,
        int usuarioAplicacao, DateTime dataAgenda, string Observacao, DbTransaction transaction = null)

        {
            // Creates a schedule follow-up contact for a CAC contact that does not have one yet
            // (CONTATO_AGENDA_ENTREGA null). It then stamps the original contact with the schedule
            // date, origin 'A' and reason 'E', and links it to the new contact number. A missing
            // contact, or one already linked, leaves everything unchanged.
            string DataBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            bool GeraContato = false;  // Auxiliar

            var Req =
$@"SELECT TIPO_CONTATO TipoContato,
                      SUB_TIPO_CONTATO SubtipoContato,
                      ORIGEM_TRAFEGO OrigemTrafego,
                      FORMA_CONTATO FormaContato,
                      CLIENTE Cliente,
                      TIPO_FROTA TipoFrota,
                      CONTATO_AGENDA_ENTREGA ContatoAgendaEntrega,
                      TIPO_SISTEMATICA TipoSistematica,
                      USUARIO_ENCAMINHADO UsuarioEncaminhado
               FROM  CAC_CONTATO
              WHERE EMPRESA = :empresa
                AND REVENDA = :revenda 
                AND CONTATO = :contato";

            // Also supplies the type, subtype, origin, form, client and forwarded user that the
            // new contact copies.
            var consultaContato = DbContext.Obter<ContatoModel>(Req, new { empresa, revenda, contato }, transaction);

            if (consultaContato != null)
            {
                if (consultaContato.TipoFrota == null)
                {
                    // -1 stands for 'no fleet type', so the update below leaves TIPO_FROTA out.
                    consultaContato.TipoFrota = -1;
                }
                if (consultaContato.ContatoAgendaEntrega == null)
                {
                    GeraContato = true;
                }
            }

            if (GeraContato)
            {
                FuncoesGeraisVeiculoModulo f = new FuncoesGeraisVeiculoModulo(DbContext);
                // The returned contact number is stored below as CONTATO_AGENDA_ENTREGA. The call
                // receives the same transaction, so both writes succeed or fail together with the
                // schedule.
                var contatoAgendaEntrega = 
                f.NovoContatoTran(empresa, revenda, "A",
                "CONTATO DE AGENDA DE ENTREGA DE VEICULO", "A", "V", departamentoAplicacao,
                (int)consultaContato.TipoContato, (int)consultaContato.SubtipoContato, usuarioAplicacao,
                consultaContato.UsuarioEncaminhado, consultaContato.Cliente, consultaContato.FormaContato, consultaContato.OrigemTrafego
                , "", "", null, null, null, null, null
                , transaction);

                #region
                //Atualiza Motivo Último Contato

                Req = "UPDATE CAC_CONTATO SET DTA_CONTATO = " + CNPUtils.DataHoraPSql(dataAgenda, DataBanco) + " , FORMA_CADASTRO = 'A' , MOTIVO_CONTATO = 'E' ";

                if (consultaContato.TipoFrota > -1)
                {
                    Req += ", TIPO_FROTA = :TipoFrota";
                }
                if (!string.IsNullOrEmpty(consultaContato.TipoSistematica))
                {
                    Req += " , TIPO_SISTEMATICA = :TipoSistematica";
                }

                Req +=
    $@" WHERE EMPRESA = :empresa 
               AND REVENDA = :revenda 
               AND CONTATO = :contato ";

                // Both optional values are bound every time; the SQL uses only those whose clauses
                // were appended.
                DbContext.Execute(Req, new { consultaContato.TipoFrota, consultaContato.TipoSistematica, empresa, revenda, contato }, transaction);

                // Links the new contact and records the scheduled delivery date and the note on
                // the original contact, so a later call sees it as linked and creates nothing.
                Req =
$@"UPDATE CAC_CONTATO SET CONTATO_AGENDA_ENTREGA = :numeroContato 
                  , DTA_ENTREGA_AGEN = {CNPUtils.DataHoraPSql(dataAgenda, DataBanco)} 
                  , OBS_ENTREGA = :Observacao 
              WHERE EMPRESA = :empresa 
                AND REVENDA = :revenda 
                AND CONTATO = :contato";

                DbContext.Execute(Req, new { contatoAgendaEntrega, Observacao, empresa, revenda, contato }, transaction);
                #endregion
            }

        }

        /// <summary>
        /// Fecha o contato de agenda de entrega de veículo.
        /// </summary>
        /// <param name="empresa">Empresa aplicação.</param>
        /// <param name="revenda">Loja aplicação.</param>
        /// <param name="contato">Número do contato.</param>
        /// <param name="dataAgenda">Data do agendamento.</param>
        /// <param name="transaction">Transação comando.</param>
        public void FechaContatoAgendaEntrega(int empresa, int revenda, long contato, DateTime dataAgenda,
        DbTransaction transaction = null)
        {
            // Closes the contact only when it has a positive CONTATO_AGENDA_ENTREGA. It sets
            // situation 'F', a closing date from dataAgenda as a date-only literal, and the actual
            // delivery as a date-and-time literal. The updates target the contact passed in, not
            // the linked one.
            string DataBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            var Req = "SELECT CONTATO_AGENDA_ENTREGA " +
               @" FROM CAC_CONTATO
               WHERE EMPRESA = :empresa
                 AND REVENDA = :revenda
                 AND CONTATO = :contato";

            // ExecuteScalar reads the first column of the first row, and a NULL link gives a value
            // without HasValue.
            long? numeroContato = DbContext.ExecuteScalar<long?>(Req, new { empresa, revenda, contato }, transaction);

            if (numeroContato.HasValue && numeroContato.Value > 0)
            {
                Req = "UPDATE CAC_CONTATO SET SITUACAO = 'F' " +
                  $@", DTA_FECHAMENTO = {CNPUtils.DataPSql(dataAgenda, DataBanco)} 
             WHERE EMPRESA = :empresa 
               AND REVENDA = :revenda 
               AND CONTATO = :contato ";

                // The two updates run as separate statements in the same transaction. The first
                // writes the date-only closing value; the second writes the delivery date and
                // time.
                DbContext.Execute(Req, new { empresa, revenda, contato }, transaction);

                Req = "UPDATE CAC_CONTATO SET DTA_ENTREGA_REAL = " + CNPUtils.DataHoraPSql(dataAgenda, DataBanco) +
                    @" WHERE EMPRESA = :empresa
               AND REVENDA = :revenda 
               AND CONTATO = :contato ";

                DbContext.Execute(Req, new { empresa, revenda, contato }, transaction);
            }

        }

        public List<VeiCorModel> ComboCor(int empresa)
        {
            // Colours of the empresa sorted by description, for a combo box.
            string sql =
             @"SELECT COR Cor, 
                      DES_COR DesCor 
                 FROM VEI_COR
                WHERE EMPRESA = :empresa 
             ORDER BY DES_COR";

            return DbContext.ObterLista<VeiCorModel>(sql, new { empresa });
        }

        public List<ComboVeiModeloModel> ComboModelo(int empresa)
        {
            // Models of the empresa sorted by description, for a combo box.
            string sql =
              @"SELECT MODELO Modelo,
                      DES_MODELO DesModelo 
                 FROM VEI_MODELO
                WHERE EMPRESA = :empresa 
             ORDER BY DES_MODELO ";

            return DbContext.ObterLista<ComboVeiModeloModel>(sql, new { empresa });
        }

        public List<ComboVeiTipoUsoModel> ComboTipoUsoVeiculo(int empresa, int revenda)
        {
            // Usage types of the empresa/revenda sorted by code. This is the same table
            // GravaAgenda reads for its default usage type.
            string sql =
              @"SELECT TIPO_USO TipoUso, 
                      DES_TIPO_USO DesTipoUso
                 FROM OFI_TIPO_USO_VEICULO 
                WHERE EMPRESA = :empresa 
                 AND REVENDA = :revenda 
            ORDER BY TIPO_USO";

            return DbContext.ObterLista<ComboVeiTipoUsoModel>(sql,new { empresa, revenda });
        }

        /// <summary>
        /// Atualiza a integração SalesForce das marcas Renault e Chrysler após o agendamento.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="Veiculo"></param>
        /// <param name="proposta"></param>
        /// <param name="transaction"></param>
        public void IntegraSales(int empresa, int revenda, string Veiculo, int proposta, DbTransaction transaction = null)
        {
            // Dispatches on the revenda's brand code. One code updates stock with Agendar_entrega
            // when the full integration is on. Another updates the delivery and then the order
            // flag when its integration is on. Other codes do nothing.
            GerRevendaModulo consultaGerRevenda = new GerRevendaModulo(empresa, revenda);
            if (consultaGerRevenda.Marca.Equals("RENA"))
            {
                RenParametroModulo renParametroModulo = new RenParametroModulo();

                if (renParametroModulo.UtilizaSalesForceFull(empresa, revenda))
                {
                    SalesForce salesForce = new SalesForce();
                    // The two false arguments are passed to AtualizaEstoque as they stand.
                    salesForce.AtualizaEstoque(empresa, revenda, Veiculo, OperacaoEstoque.Agendar_entrega, false, false);
                }
            }
            else if (consultaGerRevenda.Marca.Equals("CHRY"))
            {
                FuncoesSalesForceChryslerBD funcoesSales = new FuncoesSalesForceChryslerBD(null);

                if (new ChrParametroModulo().UtilizaSalesForceChr(empresa, revenda))
                {
                    // The delivery update runs before the order update with
                    // Faturado_atualiza_flag, and both use the proposal number.
                    funcoesSales.SalesChrAtualizaEntrega(empresa, revenda, proposta, null);
                    funcoesSales.SalesChrAtualizaPedido(empresa, revenda, proposta, OperacaoPedido.Faturado_atualiza_flag);
                }
            }
        }

        /// <summary>
        /// Verifica se existe o CRP para baixar o checklist de venda do veículo
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public bool VerificaCRP(int empresa, IDbTransaction transaction = null)
        {
            // Reads the empresa's release key and returns true when ChaveMelveLinModulo lists a
            // product equal to 'CRP'. The comparison is exact and case-sensitive. No key, or no
            // match, gives false.
            string Req =
            @"SELECT CHAVE_LIBERACAO 
                      FROM GER_EMPRESA
                     WHERE EMPRESA = :empresa";

            var chave = DbContext.ExecuteScalar<string>(Req, new {empresa }, transaction);

            if (!string.IsNullOrEmpty(chave))
            {
                var chaveLiberacao = new ChaveMelveLinModulo();

                // The key is parsed only when it is not empty, so a missing key never reaches
                // ProdutosChave.
                List<string> dados = chaveLiberacao.ProdutosChave(chave);

                foreach (string produto in dados)
                {
                    if (produto.Equals("CRP"))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Seleciona o checklist de venda.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Proposta"></param>
        public List<RelatorioChecklistEntregaModel> SelecionaChecklist(int Empresa, int Revenda, int Proposta)
        {
            // Returns one row per checklist item of the proposal; the inner joins require both the
            // item and its definition. Each row repeats the same header data: revenda, client,
            // seller, vehicle, schedule and invoice. A proposal without checklist items gives an
            // empty list.
            string sql =
            $@"SELECT
						   VPCL.OBSERVACAO Observacao,
                           GR.NOME_FANTASIA NomeFantasia,
                           GR.CNPJ Cnpj,
                           VAE.DTA_ENTREGA_PREVISTA DataEntrega,
                           FMC.NUMERO_NOTA_FISCAL Nf,
                           FMC.DTA_DOCUMENTO DataNf,
                           FV.NOME NomeVendedor,
                           FC.NOME NomeCliente,
                           CC.CLIENTE CodigoCliente,
                           FC.DDD_TELEFONE DddTelefone,
                           FC.TELEFONE TelefoneCliente,
                           OFS.CHASSI Chassi,
                           OFS.ANO_MODELO AnoModelo,
                           OFS.ANO_FABRICACAO AnoFabricacao,
                           OFS.PLACA Placa,
                           OFS.COMBUSTIVEL Combustivel,
                           VC2.DES_COMBUSTIVEL DesCombustivel,
                           VV.VEICULO CodigoVeiculo,
                           VV.NOVO_USADO NovoUsado,
                           VV.MODELO Modelo,
                           VM2.DES_MODELO DesModelo,
                           VV.COR Cor,
                           VC.DES_COR DesCor,
                           VPCL.CHECKLIST CheckList,
                           VCL.DES_CHECKLIST DesCheckList,
                           VPCL.STATUS Status,
                           FC.LOGRADOURO_ENTREGA Logradouro,
                           FC.BAIRRO_ENTREGA Bairro,
                           FC.MUNICIPIO_ENTREGA Municipio,
                           FC.UF_ENTREGA Uf,
                           FC.CEP_ENTREGA Cep,
                           FC.NUMERO_ENTREGA NroEndereco,
                           GR.LOGOMARCA LogotipoMarca,
                           GU.LOGIN ResponsavelEntrega
                    FROM VEI_PROPOSTA VP
                    INNER JOIN VEI_PROPOSTA_CHECK_LIST VPCL ON(VPCL.EMPRESA = VP.EMPRESA
                                                              AND VPCL.REVENDA = VP.REVENDA
                                                              AND VPCL.PROPOSTA = VP.PROPOSTA)
                    INNER JOIN VEI_CHECK_LIST VCL ON (VCL.EMPRESA = VPCL.EMPRESA
                                                      AND VCL.REVENDA = VPCL.REVENDA
                                                      AND VPCL.CHECKLIST = VCL.CHECKLIST)
                    LEFT JOIN CAC_CONTATO CC ON(VP.CONTATO = CC.CONTATO
                                                AND VP.EMPRESA = CC.EMPRESA AND VP.REVENDA = CC.REVENDA)
                    LEFT JOIN FAT_CLIENTE FC ON(CC.CLIENTE = FC.CLIENTE)
                    LEFT JOIN FAT_VENDEDOR FV ON(VP.EMPRESA = FV.EMPRESA
                                                 AND VP.REVENDA = FV.REVENDA
                                                 AND VP.VENDEDOR = FV.VENDEDOR)
                    LEFT JOIN OFI_ATENDIMENTO OA ON(OA.EMPRESA = FV.EMPRESA
                                                    AND OA.REVENDA = FV.REVENDA
                                                    AND OA.CONTATO = VP.CONTATO)
                    LEFT JOIN VEI_VEICULO VV ON(VP.EMPRESA = VV.EMPRESA
                                                AND VP.VEICULO = VV.VEICULO)
                    LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON(VV.CHASSI = OFS.CHASSI)
                    LEFT JOIN VEI_MODELO VM2 ON(VM2.EMPRESA = VP.EMPRESA AND VM2.MODELO = OFS.MODELO)
                    LEFT JOIN GER_REVENDA GR ON (GR.EMPRESA = VP.EMPRESA AND GR.REVENDA = VP.REVENDA)
                    left join VEI_AGENDA_ENTREGA VAE ON(VAE.EMPRESA = VV.EMPRESA AND VAE.REVENDA = VP.REVENDA AND VV.VEICULO = VAE.VEICULO AND  VAE.PROPOSTA = VP.PROPOSTA)
                    LEFT JOIN GER_USUARIO GU ON (GU.USUARIO = VAE.USUARIO)
                    LEFT JOIN VEI_COR VC ON (vc.EMPRESA = vp.EMPRESA and VV.COR = VC.COR)
                    LEFT JOIN VEI_COMBUSTIVEL VC2 ON (VC2.COMBUSTIVEL = OFS.COMBUSTIVEL)
                    left JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = CC.EMPRESA AND FMC.REVENDA = CC.REVENDA AND FMC.CONTATO = CC.CONTATO)
                    WHERE VP.PROPOSTA =  :Proposta
					AND VP.EMPRESA = :Empresa
                      AND VP.REVENDA = :Revenda";

            // The aliases map onto RelatorioChecklistEntregaModel by name, and the three arguments
            // are bound by their parameter names.
            return DbContext.ObterLista<RelatorioChecklistEntregaModel>(sql, new { Empresa, Revenda, Proposta });
        }
        #endregion
    }
}
