/*
 * Searches visit records joined to client, contact, region and vendor data, and loads the full
 * detail of one visit. Procurar runs ValidaCampos first, then appends optional filter fragments to
 * a fixed join query and runs it through DbContext. Two of those fragments come from
 * ValidaPrevisaoInvestimento and ValidaRamo. An empty result raises BeltaroException instead of
 * returning an empty list. DadosRegistro reads one visit by company, revenda and contact with
 * named parameters, then fills its lists from other modules. The only shared state is the
 * DbContext given to the base class, whose IsOracle answer decides how date literals are written.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.CRM.Modulo;
using System.Collections.Generic;
using System.Linq;
using Microsoft.IdentityModel.Tokens;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Modulos.CRM.Cadastros
{
    /// <summary>
    /// Consulta Registro de Visita
    /// </summary>
    public class ConsultaRegistroVisitaModulo : BaseModulo
    {
        /// <summary>
        /// Construtor 
        /// </summary>
        public ConsultaRegistroVisitaModulo() : this(null) { }

        /// <summary>
        ///  Construtor 
        /// </summary>
        /// <param name="dbContext"></param>
        public ConsultaRegistroVisitaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Método para procurar os Registros de Visita de acordo com o filtro
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public List<RegistroVisitaModel> Procurar(FiltroConsultaRegistroVisitaModel filtro)
        {
            // Validation runs before any SQL is built, so a filter with nothing set, or with
            // reversed date pairs, stops here with a BeltaroException.
            ValidaCampos(filtro);
            // Despite the name, this holds a TipoBanco value, not a bool. It is passed to
            // DataHoraPSql so date literals are written for the active database.
            var isOracle = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;
            var comandoAdcinalWhere = "";

            // A non-empty EmpresaRevenda list wins. Otherwise Empresa and Revenda are joined as
            // "Empresa.Revenda" and go through the same builder. The result carries both the
            // Command text for the WHERE and the Parameter object later passed to ObterLista.
            var sqlInEmpresaRevenda = filtro.EmpresaRevenda.IsNullOrEmpty() == false
            ? filtro.EmpresaRevenda.GetSqlInClauseEmpresaRevenda("CRV.EMPRESA", "CRV.REVENDA", filtro)
            : string.Concat(filtro.Empresa, ".", filtro.Revenda).GetSqlInClauseEmpresaRevenda("CRV.EMPRESA", "CRV.REVENDA", filtro);

            // FV comes from a left join, so filtering on FV.VENDEDOR also drops every visit that
            // found no matching vendor row.
            if (!filtro.Vendedor.IsNullOrEmpty())
            {
                comandoAdcinalWhere += $@" and {CNPUtils.AjustaInSelect("FV.VENDEDOR", filtro.Vendedor)} ";
            }

            // Null and zero both mean that no client was chosen. Only a positive number adds the
            // condition.
            if (filtro.Cliente != null && filtro.Cliente > 0)
            {
                comandoAdcinalWhere += $@" and FC.CLIENTE = {filtro.Cliente} ";
            }

            // The period applies only when both ends are set. A visit passes if its first
            // providência falls in the range or its contact date does. The upper bound is the day
            // after the final date at midnight, so every time on the final day is included.
            if (filtro.DataInicialPeriodo.HasValue && filtro.DataFinalPeriodo.HasValue)
            {
                comandoAdcinalWhere +=
                    $@" and (exists (select CP.EMPRESA
                                                   from CAC_PROVIDENCIA CP
                                                   where CP.EMPRESA = CRV.EMPRESA
                                                     and CP.REVENDA = CRV.REVENDA
                                                     and CP.CONTATO = CRV.CONTATO
                                                     and CP.PROVIDENCIA = 1
                                                     and CP.DTA_PROVIDENCIA between {CNPUtils.DataHoraPSql(filtro.DataInicialPeriodo.Value.Date, isOracle)}
                                                                                and {CNPUtils.DataHoraPSql(filtro.DataFinalPeriodo.Value.Date.AddDays(1), isOracle)})
                                          or CC.DTA_CONTATO between {CNPUtils.DataHoraPSql(filtro.DataInicialPeriodo.Value.Date, isOracle)}
                                                                and {CNPUtils.DataHoraPSql(filtro.DataFinalPeriodo.Value.Date.AddDays(1), isOracle)}) ";
            }
            // Regiao filters on the client's own region from FAT_REGIAO.
            if (!filtro.Regiao.IsNullOrEmpty())
            {
                comandoAdcinalWhere += $" and {CNPUtils.AjustaInSelect("FR.REGIAO", filtro.Regiao)} ";
            }
            // RegiaoVenda filters on FAT_CLIENTE_REGIAO rows instead, so it can match regions
            // other than the client's main one.
            if (!filtro.RegiaoVenda.IsNullOrEmpty())
            {
                comandoAdcinalWhere += $" and {CNPUtils.AjustaInSelect("FCR.REGIAO", filtro.RegiaoVenda)} ";
            }

            // Each helper returns an empty string when its filter is unused, so these appends are
            // always safe to make. Each fragment starts with " and ", so it has to come after the
            // company/revenda condition.
            comandoAdcinalWhere += ValidaPrevisaoInvestimento(filtro);
            comandoAdcinalWhere += ValidaRamo(filtro);

            // DataVisita is the date of the providência numbered 1 for the contact, or the contact
            // date when there is none. "order by 1" sorts by that date, then by client name. The
            // vendor join needs the region's vendor, the visit's company/revenda and the contact's
            // forwarded user all to match; otherwise the vendor columns are null. DISTINCT
            // collapses identical rows that the one-to-many left joins can produce.
            string cmdSQL = $@" select distinct coalesce((select CP.DTA_PROVIDENCIA
                                                    from CAC_PROVIDENCIA CP
                                                    where CP.EMPRESA = CRV.EMPRESA
                                                      and CP.REVENDA = CRV.REVENDA
                                                      and CP.CONTATO = CRV.CONTATO
                                                      and CP.PROVIDENCIA = 1),CC.DTA_CONTATO) DataVisita,
						         CC.EMPRESA Empresa,
                                 CC.REVENDA Revenda,
						         CC.CONTATO Contato,
                                 FCC.NOME_CONTATO NomeContato,
                                 FC.CLIENTE Cliente,
						         FC.NOME NomeCliente,
						         FV.NOME NomeVendedor,
                                 FV.VENDEDOR Vendedor,
						         FR.DES_REGIAO DescricaoRegiao
                          from CAC_REGISTRO_VISITA CRV
                          join FAT_CLIENTE FC on (FC.CLIENTE = CRV.CLIENTE)
                          join CAC_CONTATO CC on (CC.EMPRESA = CRV.EMPRESA
                                              and CC.REVENDA = CRV.REVENDA
                                              and CC.CONTATO = CRV.CONTATO)
                          left join FAT_PESSOA_FISICA FPF   on (FC.CLIENTE = FPF.CLIENTE)
                          left join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)
                          left join FAT_REGIAO  FR  on (FR.REGIAO  = FC.REGIAO)
                          left join FAT_CLIENTE_REGIAO FCR on (FC.CLIENTE = FCR.CLIENTE)
                          left join FAT_REGIAO_VENDEDOR FRV on (FRV.REGIAO = FC.REGIAO)
                          left join FAT_VENDEDOR FV on (FV.EMPRESA  = FRV.EMPRESA
                                                    and  FV.REVENDA  = FRV.REVENDA
                                                    and  FV.EMPRESA  = CRV.EMPRESA
                                                    and  FV.REVENDA  = CRV.REVENDA
                                                    and  FV.USUARIO  = CC.USUARIO_ENCAMINHADO
                                                    and  FV.VENDEDOR = FRV.VENDEDOR)
                          join FAT_CLIENTE_CONTATO FCC on (FCC.CLIENTE     = CRV.CLIENTE
                                                       and FCC.NRO_CONTATO = CRV.NRO_CONTATO) 
                          where ({sqlInEmpresaRevenda.Command}) {comandoAdcinalWhere}
                          order by 1, FC.NOME ";

            // Only the company/revenda clause is parameterized. Every other filter value is
            // already written into the SQL text.
            var modelos = DbContext.ObterLista<RegistroVisitaModel>(cmdSQL, sqlInEmpresaRevenda.Parameter);

            // When nothing matches, the caller gets an exception with a user-facing message, never
            // an empty list.
            if (modelos.Count > 0)
            {
                return modelos;
            }
            else
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }
        }

        /// <summary>
        /// Método que retorna os Dados do Registro de Visita
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="cliente"></param>
        /// <param name="vendedor"></param>
        /// <returns></returns>
        public DadosRegistrVisita DadosRegistro(int empresa, int revenda, long contato, int cliente, int? vendedor)
        {
            // The vendor condition is added only when a vendor is given. The anonymous parameter
            // object below always includes vendedor, even when the condition is absent.
            var filtroVendedor = vendedor.HasValue ? " AND FV.VENDEDOR = :vendedor " : string.Empty;
            // This uses the same base joins as Procurar, plus activity lookups for both person
            // types. The FISJUR value picks the physical-person ('F') or legal-person ('J')
            // activity, and only 'J' has a second activity. CONCAT is nested because Oracle's
            // CONCAT takes exactly two arguments. AcaoPreenchimento is 'S' when either the
            // suggestion flag or the complaint flag is 'S', with nulls counted as 'N'.
            string cmdSQL = $@" select distinct coalesce((select CP.DTA_PROVIDENCIA
                                                    from CAC_PROVIDENCIA CP
                                                    where CP.EMPRESA = CRV.EMPRESA
                                                      and CP.REVENDA = CRV.REVENDA
                                                      and CP.CONTATO = CRV.CONTATO
                                                      and CP.PROVIDENCIA = 1),CC.DTA_CONTATO) DataVisita,
						         CC.EMPRESA Empresa,
                                 CC.REVENDA Revenda,
						         CC.CONTATO Contato,
                                 FC.CLIENTE Cliente,
						         FC.NOME NomeCliente,
						         FR.DES_REGIAO DescricaoRegiao,
						         FV.NOME NomeVendedor,
						         case when FC.FISJUR = 'F' then CRAF.DES_RAMO_ATIVIDADE
							        when FC.FISJUR = 'J' then CRAJ.DES_RAMO_ATIVIDADE
                                    else null
                                 end RamoAtividade1,
                                 case when FC.FISJUR = 'F' then CSRAF.DES_SUB_RAMO_ATIVIDADE
							         when FC.FISJUR = 'J' then CSRAJ.DES_SUB_RAMO_ATIVIDADE
                                     else null
                                 end SubRamoAtividade1,
                                 case when FC.FISJUR = 'J' then CRAJ2.DES_RAMO_ATIVIDADE
                                      else null
                                 end RamoAtividade2,
                                 case when FC.FISJUR = 'J' then CSRAJ2.DES_SUB_RAMO_ATIVIDADE
                                      else null
                                 end SubRamoAtividade2,
						         FCC.NOME_CONTATO NomeContato,
						         FCC.CARGO Cargo,
						         concat(concat(FCC.DDD_TELEFONE,' '), FCC.TELEFONE) Telefone,
                                 concat(concat(FCC.DDD_CELULAR,' '),FCC.CELULAR) Celular,
						         FCC.E_MAIL Email,
						         'S' ContatoPreenchido,
						         CRV.FROTA_REVISADA FrotaRevisada,
						         CRV.CLIENTE_CONFIRMADO ClienteConfirmado,
						         CRV.INTENCAO_INVESTIR IntencaoInvestir,
                                 CRV.INFO_CONCORRENTES InfoConcorrentes,
                                 case 
							        when coalesce(CRV.ACAO_SUGESTAO,'N') = 'S' or coalesce(CRV.ACAO_RECLAMACAO,'N') = 'S' then 'S'
								else 'N'
						         end AcaoPreenchimento,
                                 coalesce(CRV.ACAO_SUGESTAO,'N') AcaoSugestao,
                                 coalesce(CRV.ACAO_RECLAMACAO,'N') AcaoReclamacao,
                                 CRV.SUGESTAO_VEICULOS SugestaoVeiculos,
                                 CRV.SUGESTAO_ASSIS_TECNICA SugestaoAssistenciaTecnica,
                                 CRV.SUGESTAO_PECAS SugestaoPecas,
                                 CRV.SUGESTAO_FINANCEIRO SugestaoFinanceiro,
                                 CRV.RECLAMACAO_VEICULOS ReclamacaoVeiculos,
                                 CRV.RECLAMACAO_ASSIS_TECNICA ReclamacaoAssistenciaTecnica,
                                 CRV.RECLAMACAO_PECAS ReclamacaoPecas,
                                 CRV.RECLAMACAO_FINANCEIRO ReclamacaoFinanceiro
                          from CAC_REGISTRO_VISITA CRV
                          join FAT_CLIENTE FC on (FC.CLIENTE = CRV.CLIENTE)
                          join CAC_CONTATO CC on (CC.EMPRESA = CRV.EMPRESA
                                              and CC.REVENDA = CRV.REVENDA
                                              and CC.CONTATO = CRV.CONTATO)
                          left join FAT_PESSOA_FISICA FPF   on (FC.CLIENTE = FPF.CLIENTE)
                          left join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)
                          left join FAT_REGIAO  FR  on (FR.REGIAO  = FC.REGIAO)
                          left join FAT_CLIENTE_REGIAO FCR on (FC.CLIENTE = FCR.CLIENTE)
                          left join FAT_REGIAO_VENDEDOR FRV on (FRV.REGIAO = FC.REGIAO)
                          left join FAT_VENDEDOR FV on (FV.EMPRESA  = FRV.EMPRESA
                                                    and  FV.REVENDA  = FRV.REVENDA
                                                    and  FV.EMPRESA  = CRV.EMPRESA
                                                    and  FV.REVENDA  = CRV.REVENDA
                                                    and  FV.USUARIO  = CC.USUARIO_ENCAMINHADO
                                                    and  FV.VENDEDOR = FRV.VENDEDOR)
                          join FAT_CLIENTE_CONTATO FCC on (FCC.CLIENTE     = CRV.CLIENTE
                                                       and FCC.NRO_CONTATO = CRV.NRO_CONTATO) 
                        LEFT JOIN CAC_RAMO_ATIVIDADE CRAF ON (FPF.RAMO_ATIVIDADE = CRAF.RAMO_ATIVIDADE)
						LEFT JOIN CAC_RAMO_ATIVIDADE CRAJ ON (FPJ.RAMO_ATIVIDADE = CRAJ.RAMO_ATIVIDADE)
						LEFT JOIN CAC_SUB_RAMO_ATIVIDADE CSRAF ON (FPF.SUB_RAMO_ATIVIDADE = CSRAF.SUB_RAMO_ATIVIDADE)
						LEFT JOIN CAC_SUB_RAMO_ATIVIDADE CSRAJ ON (FPJ.SUB_RAMO_ATIVIDADE = CSRAJ.SUB_RAMO_ATIVIDADE)
						LEFT JOIN CAC_RAMO_ATIVIDADE CRAJ2 ON (FPJ.RAMO_ATIVIDADE2 = CRAJ2.RAMO_ATIVIDADE)
						LEFT JOIN CAC_SUB_RAMO_ATIVIDADE CSRAJ2 ON (FPJ.SUB_RAMO_ATIVIDADE2 = CSRAJ2.SUB_RAMO_ATIVIDADE)
                        WHERE CRV.EMPRESA = :empresa
                        AND CRV.REVENDA = :revenda
                        AND CRV.CONTATO = :contato
                        {filtroVendedor}
                        order by 1, FC.NOME ";
            {

                // The empresa, revenda, contato and vendedor values bind to the :empresa,
                // :revenda, :contato and :vendedor placeholders by name.
                var modelo = DbContext.Obter<DadosRegistrVisita>(cmdSQL, new { empresa, revenda, contato, vendedor });
                // No matching row produces the same user-facing exception text that Procurar uses.
                if (modelo == null)
                {
                    throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
                }
                else
                {
                    // The cliente argument is used only here, to load the fleet, investment,
                    // equipment and competitor lists; it never filters the main query. The
                    // forecast-sales list is keyed by empresa, revenda and contato instead. Each
                    // list comes from a new module instance built with its parameterless
                    // constructor.
                    modelo.ListaFrota = new OfiFichaSeguimentoModulo().ListaFrotaRegistroVisita(cliente);
                    modelo.ListaInvestimento = new FatClienteInvestimentoModulo().ListaClienteInvestimentoVisita(cliente);
                    modelo.ListaEquipamento = new FatClienteInvestimentoEquipModulo().ListaClienteEquipamentoVisita(cliente);
                    modelo.ListaVendaPrevista = new CacInteresseModulo().ListaVendaPrevista(empresa, revenda, contato);
                    modelo.ListaConcorrente = new FatClienteConcorrenteModulo().ListaConcorrenteVisita(cliente);
                    return modelo;
                }
            }
        }

        #region Validações

        /// <summary>
        /// Validações genérias de campos
        /// </summary>
        /// <param name="filtro"></param>
        /// <exception cref="BeltaroException"></exception>
        public void ValidaCampos(FiltroConsultaRegistroVisitaModel filtro)
        {
            // Rejects a search with no usable filter. A date pair counts only when both ends are
            // set, and PossuiPrevisaoInvestimento does not count on its own. EmpresaRevenda
            // counts, but Empresa and Revenda alone do not.
            if (filtro.EmpresaRevenda.IsNullOrEmpty() &&
                filtro.Vendedor.IsNullOrEmpty() &&
                (filtro.Cliente == null || filtro.Cliente == 0) &&
                (filtro.DataInicialPeriodo == null || filtro.DataFinalPeriodo == null) &&
                (filtro.Regiao.IsNullOrEmpty() &&
                filtro.RegiaoVenda.IsNullOrEmpty() &&
                filtro.RamoAtividade.IsNullOrEmpty() &&
                filtro.SubRamoAtividade.IsNullOrEmpty() &&
                filtro.Marca.IsNullOrEmpty() &&
                filtro.Modelo.IsNullOrEmpty()) &&
                (filtro.DataInicialPrevistaInvestimento == null ||
                filtro.DataFinalPrevistaInvestimento == null))
            {
                throw new BeltaroException("Ao menos um filtro deve se preenchido para a pesquisa.");
            }

            // Only complete pairs are compared, and a half-filled pair is accepted. Equal start
            // and end dates pass.
            if (filtro.DataInicialPeriodo != null && filtro.DataFinalPeriodo != null)
            {
                if (filtro.DataInicialPeriodo > filtro.DataFinalPeriodo)
                {
                    throw new BeltaroException($"Data {"da Visita Inicial"} maior que {"da Visita Final"}.");
                }
            }

            // The same ordering rule applies to the investment forecast range.
            if (filtro.DataInicialPrevistaInvestimento != null && filtro.DataFinalPrevistaInvestimento != null)
            {
                if (filtro.DataInicialPrevistaInvestimento > filtro.DataFinalPrevistaInvestimento)
                {
                    throw new BeltaroException($"Data {"do Investimento Inicial"} maior que {"do Investimento Final"}.");
                }
            }
        }

        /// <summary>
        /// Validação na tabela FAT_CLIENTE_INVESTIMENTO,
        /// campo PossuiPrevisaoInvestimento
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public string ValidaPrevisaoInvestimento(FiltroConsultaRegistroVisitaModel filtro)
        {
            // Marca, Modelo and the forecast dates affect the query only through this method, so
            // they have no effect unless PossuiPrevisaoInvestimento is true.
            var comandoAdcinalWhere = "";
            if (filtro.PossuiPrevisaoInvestimento)
            {
                var isOracle = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

                // The EXISTS subquery is tied to the outer visit by FCI.CLIENTE = CRV.CLIENTE,
                // added below. Its join clauses must come before that WHERE text, which is why the
                // Marca join is appended in between.
                comandoAdcinalWhere += $@" and exists (select FCI.CLIENTE
                                                 from FAT_CLIENTE_INVESTIMENTO FCI
                                                 left join FAT_CLIENTE_INVESTIMENTO_EQUIP FCIE on (FCI.CLIENTE = FCIE.CLIENTE
                                                                                               and FCI.INVESTIMENTO = FCIE.INVESTIMENTO) ";

                // VEI_FAMILIA is an inner join after the left join to the model. So with a brand
                // list set, only investments whose equipment model belongs to a family of one of
                // those brands count.
                if (!filtro.Marca.IsNullOrEmpty())
                {
                    comandoAdcinalWhere += $@" left join VEI_MODELO VM on (VM.EMPRESA = FCIE.EMPRESA
                                                             and VM.MODELO  = FCIE.MODELO)
                                     join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA
                                                         and VF.FAMILIA = VM.FAMILIA
                                                         and {CNPUtils.AjustaInSelect("VF.MARCA", filtro.Marca, "IN", 995, true)}) ";
                }

                // A null SITUACAO counts as 'P' and a null CONCLUIDO counts as 'N', so investments
                // without these values are treated as pending and not concluded.
                comandoAdcinalWhere += $@" where COALESCE(FCI.SITUACAO,'P') = 'P'
                                       and COALESCE(FCI.CONCLUIDO,'N') = 'N'
                                       and FCI.CLIENTE = CRV.CLIENTE ";

                // Modelo filters the equipment rows from the left join. An investment with no
                // equipment cannot pass this filter.
                if (!filtro.Modelo.IsNullOrEmpty())
                {
                    comandoAdcinalWhere += $" and {CNPUtils.AjustaInSelect("FCIE.MODELO", filtro.Modelo, "IN", 995, true)} ";
                }

                // Both bounds are truncated to the date, and no day is added to the final one. The
                // range therefore runs from midnight of the first day to midnight of the last day.
                if (filtro.DataInicialPrevistaInvestimento != null)
                {
                    if (filtro.DataFinalPrevistaInvestimento != null)
                    {
                        comandoAdcinalWhere +=
                            $@" and FCI.DTA_PREVISTA between {CNPUtils.DataHoraPSql((filtro.DataInicialPrevistaInvestimento.Value.Date), isOracle)}
                                                            and {CNPUtils.DataHoraPSql(filtro.DataFinalPrevistaInvestimento.Value.Date, isOracle)}";
                    }
                }

                // This closes the EXISTS parenthesis opened above. It is appended only inside the
                // flag branch, so parentheses stay balanced.
                comandoAdcinalWhere += " ) ";
            }

            return comandoAdcinalWhere;
        }

        /// <summary>
        /// Validação nas tabelas FAT_PESSOA_JURIDICA ou FAT_PESSOA_FISICA,
        /// campos Ramo_Atividade e Sub_Ramo_Atividade
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public string ValidaRamo(FiltroConsultaRegistroVisitaModel filtro)
        {
            // Returns either an empty string or one parenthesized condition beginning with " and
            // ", ready to append to Procurar's WHERE.
            var comandoAdcinalWhere = "";
            // Either list alone is enough to add the condition. When both are set, a client must
            // match both.
            if (!filtro.RamoAtividade.IsNullOrEmpty() || !filtro.SubRamoAtividade.IsNullOrEmpty())
            {
                // The condition has the form "((legal person matches) or (physical person
                // matches))". A client is tested on whichever of FPJ or FPF actually joined.
                comandoAdcinalWhere += $@" and ((FPJ.CLIENTE is not null ";

                // For a legal person, an activity matches if it appears in either the primary or
                // the secondary activity column. The sub-activity below follows the same rule.
                if (!filtro.RamoAtividade.IsNullOrEmpty())
                {
                    comandoAdcinalWhere += $@" and ({CNPUtils.AjustaInSelect("FPJ.RAMO_ATIVIDADE", filtro.RamoAtividade, "IN", 995, true)} or 
                                        {CNPUtils.AjustaInSelect("FPJ.RAMO_ATIVIDADE2", filtro.RamoAtividade, "IN", 995, true)} ) ";
                }

                if (!filtro.SubRamoAtividade.IsNullOrEmpty())
                {
                    comandoAdcinalWhere += $@" and ({CNPUtils.AjustaInSelect("FPJ.SUB_RAMO_ATIVIDADE", filtro.SubRamoAtividade, "IN", 995, true)} or 
                                        {CNPUtils.AjustaInSelect("FPJ.SUB_RAMO_ATIVIDADE2", filtro.SubRamoAtividade, "IN", 995, true)}) ";
                }

                // Closes the legal-person group and opens the physical-person group. A physical
                // person has only primary activity and sub-activity columns to test.
                comandoAdcinalWhere += " ) or (FPF.CLIENTE is not null ";
                if (!filtro.RamoAtividade.IsNullOrEmpty())
                {
                    comandoAdcinalWhere += $" and ({CNPUtils.AjustaInSelect("FPF.RAMO_ATIVIDADE", filtro.RamoAtividade, "IN", 995, true)}) ";
                }
                if (!filtro.SubRamoAtividade.IsNullOrEmpty())
                {
                    comandoAdcinalWhere += $" and ({CNPUtils.AjustaInSelect("FPF.SUB_RAMO_ATIVIDADE", filtro.SubRamoAtividade, "IN", 995, true)}) ";
                }
                // Closes both the physical-person group and the outer parenthesis opened with the
                // legal-person test.
                comandoAdcinalWhere += " )) ";
            }

            return comandoAdcinalWhere;
        }

        #endregion
    }
}
