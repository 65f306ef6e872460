/*
 * Builds and runs the SQL that lists candidate clients for a seller's agenda, then fills in and
 * filters the rows in memory. ObterListaGeracaoAgenda reads the general settings and fixes the
 * date parameters. It joins a SELECT of correlated subquery columns with optional seller joins and
 * a WHERE fragment from ObterSqlFiltroGeracaoAgenda. The rows then pass through
 * AfterOpenListaGeracaoAgenda, which assigns sellers and contact phones and applies the
 * last-contact filter. The fleet-type setting is the shared switch: the select-list helpers, the
 * extra joins and the seller assignment all depend on it together. ObterListaGeracaoAgendaCliente
 * separately lists the vehicles a single client currently owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveLin.DTO;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;


namespace MelveLin.Application.CRM.Modulo.AgendaVendedor
{
    public class GeracaoAgendaModulo : AgendaVendedorModulo
    {
        /// <summary>
        /// Colunas auxiliares SQL para obtenção de dados da geração de agenda
        /// </summary>
        private static readonly string ColunaDesSegmento = $@"SELECT MAX(FAT_CLIENTE_SEGMENTO.DES_SEGMENTO)
          FROM FAT_CLIENTE_SEGMENTO
          WHERE FAT_CLIENTE_SEGMENTO.CLIENTE = CLI.CLIENTE";
        /// <summary>
        /// Each auxiliary column is a correlated subquery on CLI.CLIENTE or other CLI columns, so
        /// it only works inside the main SELECT, where FAT_CLIENTE is aliased CLI.
        /// </summary>
        private static readonly string ColunaDesRegiao = $@"SELECT DES_REGIAO
          FROM FAT_REGIAO
          WHERE REGIAO = CLI.REGIAO";
        /// <summary>
        /// Counts every FAT_CLIENTE row that shares this client's delivery municipality, the client
        /// itself included, so the value is at least 1 when the municipality is set.
        /// </summary>
        private static readonly string ColunaNroCidades = $@"SELECT COUNT(MUNICIPIO_ENTREGA)
          FROM FAT_CLIENTE
          WHERE MUNICIPIO_ENTREGA = CLI.MUNICIPIO_ENTREGA";
        /// <summary>
        /// Only vehicles whose ownership record is flagged as current owner ('S') are counted; the
        /// last-purchase column below uses the same restriction.
        /// </summary>
        private static readonly string ColunaNroVeiculos = $@"SELECT COUNT(CHASSI)
          FROM OFI_FICHA_PROPRIETARIO
          WHERE PROPRIETARIO_ATUAL = 'S' AND CLIENTE = CLI.CLIENTE";
        private static readonly string ColunaDtaUltimaCompra = $@"SELECT MAX(DTA_VENDA)
          FROM OFI_FICHA_PROPRIETARIO
          WHERE PROPRIETARIO_ATUAL = 'S' AND CLIENTE = CLI.CLIENTE";
        /// <summary>
        /// Depends on :DtaAtual being bound, so ObterListaGeracaoAgenda must set DtaAtual on the
        /// model before the query runs; only follow-up dates from today onward count.
        /// </summary>
        private static readonly string ColunaProximoContato = $@"SELECT MAX(DTA_NOVO_CONTATO)
          FROM CAC_CONTATO
          WHERE EMPRESA = :Empresa
            AND REVENDA = :Revenda
            AND DTA_NOVO_CONTATO >= :DtaAtual
            AND CLIENTE = CLI.CLIENTE";

        /// <summary>
        /// Constrói um select com as colunas auxiliares para obter a lista de clientes da geração de agenda
        /// </summary>
        public List<AgendaVendedorGeracaoAgendaResult> ObterListaGeracaoAgenda(AgendaVendedorGeracaoAgendaModel parametros)
        {
            // The settings are read before the SQL is built because HabilitarAgendaTipoFrota
            // decides the validation, the extra joins, the extra columns and the post-processing.
            var configGeral = ObterConfiguracoesGerais(parametros.Empresa, parametros.Revenda, parametros.Usuario);
            var sql = new StringBuilder();
            // DtaAtual and the normalized range dates are written back into the model because the
            // same object is later passed as the query's parameter source.
            parametros.DtaAtual = DateTime.Now;
            parametros.DtaInicial = parametros.DtaInicial?.PrimeiraHora();
            parametros.DtaFinal = parametros.DtaFinal?.UltimaHora();

            // With the fleet-type agenda enabled, a fleet type is mandatory. This guarantees that
            // the FRVTF join below is present whenever the flag is on, and the Usuario and
            // NomeVendedor columns refer to FRVTF.
            if (configGeral.HabilitarAgendaTipoFrota && (parametros.TipoFrota == null))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Tipo de Frota"));
            }

            // The filter string is built from the model alone and only contains fragments starting
            // with AND, so it can follow the fixed CLIFOR condition directly.
            var filtro = ObterSqlFiltroGeracaoAgenda(parametros);

            // DISTINCT is needed because the optional seller joins can return one row per linked
            // seller for the same client; rows that differ only in Usuario or NomeVendedor still
            // stay separate.
            sql.Append($@"SELECT DISTINCT
                                CLI.CLIENTE Cliente,
                                CLI.NOME Nome,
                                CLI.LOGRADOURO_ENTREGA LogradouroEntrega,
                                RA.DES_RAMO_ATIVIDADE DesRamoAtividade,
                                CLI.MUNICIPIO_ENTREGA MunicipioEntrega,
                                CLI.REGIAO Regiao,
                                ({ColunaDesSegmento}) DesSegmento,
                                ({ColunaDesRegiao}) DesRegiao,
                                ({ColunaNroCidades}) NroCidades,
                                ({ColunaNroVeiculos}) NroVeiculos,
                                CAST(({ColunaDtaUltimaCompra}) AS DATE) DtaUltimaCompra,
                                CAST(({ColunaProximoContato}) AS DATE) ProximoContato,                                
                                ({ColunaUltimoContato()}) UltimoContato
                                {InserirColunaUsuario(configGeral)}
                                {InserirColunaNomeVendedor(configGeral)}
                            FROM 
                                FAT_CLIENTE CLI
                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON PJ.CLIENTE = CLI.CLIENTE
                            LEFT OUTER JOIN CAC_RAMO_ATIVIDADE RA ON RA.RAMO_ATIVIDADE = PJ.RAMO_ATIVIDADE
                            LEFT JOIN FAT_SEGMENTO FS ON CLI.SEGMENTO = FS.SEGMENTO");

            // These joins give access to FV and GU, which the inserted Usuario and NomeVendedor
            // columns read. FV is limited to the requested company and dealer, so sellers of other
            // dealers leave FV null.
            if (configGeral.HabilitarAgendaTipoFrota)
            {
                sql.Append(@"  LEFT JOIN FAT_CLIENTE_VENDEDOR FCV ON (FCV.CLIENTE = CLI.CLIENTE)
                                LEFT JOIN FAT_VENDEDOR FV ON (
		                                FV.EMPRESA = FCV.EMPRESA
		                                AND FV.REVENDA = FCV.REVENDA
		                                AND FV.VENDEDOR = FCV.VENDEDOR
		                                AND FV.EMPRESA = :Empresa
		                                AND FV.REVENDA = :Revenda)
                                LEFT JOIN GER_USUARIO GU ON (FV.USUARIO = GU.USUARIO)");
            }

            // After the earlier check, this condition is true exactly when the flag is on. FRVTF
            // matches only when the seller has a rule for the client's region and the requested
            // fleet type.
            if (configGeral.HabilitarAgendaTipoFrota && (parametros.TipoFrota != null))
            {
                sql.Append(@"  LEFT JOIN FAT_REG_VEN_TIPO_FROTA FRVTF ON (
		                                FV.EMPRESA = FRVTF.EMPRESA
		                                AND FV.REVENDA = FRVTF.REVENDA
		                                AND FV.VENDEDOR = FRVTF.VENDEDOR
		                                AND FRVTF.REGIAO = CLI.REGIAO
		                                AND FRVTF.TIPO_FROTA = :TipoFrota)");
            }

            // Clients with CLIFOR 'C' or 'A' are accepted; a null INATIVO_CONSULTAS is treated
            // like 'N' so clients without the flag set are still listed.
            sql.Append($@" WHERE 
                            CLI.CLIFOR IN ('C', 'A')
                            {filtro}
                            AND ((CLI.INATIVO_CONSULTAS = 'N') OR (CLI.INATIVO_CONSULTAS IS NULL))
                        ORDER BY CLI.NOME");

            // The model supplies the values for every named placeholder used in the SQL, such as
            // :Empresa, :Revenda, :DtaAtual, :TipoFrota and the date and year ranges.
            var result = DbContext.ObterLista<AgendaVendedorGeracaoAgendaResult>(
                sql.ToString(),
                parametros);

            // The empty check runs before the in-memory last-contact filter, so a query that
            // returns rows can still end up as an empty list without this exception.
            if (!result.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            result = AfterOpenListaGeracaoAgenda(result, parametros, configGeral);

            return result;
        }

        /// <summary>
        /// Changes each row in place and returns a new, filtered list. The seller fields are only
        /// touched when the fleet-type agenda is enabled; the phone lookup and the last-contact
        /// filter always run.
        /// </summary>
        private List<AgendaVendedorGeracaoAgendaResult> AfterOpenListaGeracaoAgenda(List<AgendaVendedorGeracaoAgendaResult> result, AgendaVendedorGeracaoAgendaModel parametros, AgendaVendedorConfiguracoesGeraisModel configGeral)
        {
            result.ForEach(x =>
            {
                if (configGeral.HabilitarAgendaTipoFrota)
                {
                    // Vendedor starts as the user found through FRVTF, and LogVendedor 0 marks a
                    // seller taken directly from the query.
                    x.Vendedor = x.Usuario;
                    x.LogVendedor = 0;

                    // The fallback runs only for rows with no matched user but with a region. It
                    // asks FatRegiaoVendedorModulo for the seller registered for that region and
                    // fleet type.
                    if (!x.Usuario.HasValue && x.Regiao.HasValue)
                    {
                        var vendedorRegiao = new FatRegiaoVendedorModulo().ObterVendedorUsarioRegiao(parametros.TipoFrota, x.Regiao);

                        //log para distribuição de vendedores por região
                        x.LogVendedor = 1; //log para identificar quando o cliente não possuir vendedor e não possuir regra cadastrada

                        if (vendedorRegiao != null)
                        {
                            x.LogVendedor = 2; //log para identificar quando o cliente não possuir vendedor, mas possuir regra cadastrada na região 
                            x.Vendedor = vendedorRegiao.Usuario;
                            x.NomeVendedor = vendedorRegiao.Nome;
                        }
                    }
                    else if( !x.Regiao.HasValue )
                    {
                        x.LogVendedor = 3; ////log para identificar quando o cliente não possuir vendedor e não possuir região
                    }
                }

                // A new module instance is created for each row; the phone lookup is made per
                // client, so the number of calls grows with the result size.
                var clienteModulo = new FatClienteModulo();

                // Contact type 1 is tried first, and type 2 only when the first lookup returns
                // null.
                var faturamentoClienteTelefone = clienteModulo.BuscaTelefoneContato(x.Cliente, 1) 
                    ?? clienteModulo.BuscaTelefoneContato(x.Cliente, 2);
                
                // Returning here only skips the rest of the lambda for this row, so rows without a
                // contact phone remain in the result with empty contact fields.
                if (faturamentoClienteTelefone == null) return;

                x.DddContato = faturamentoClienteTelefone.DddContato;
                x.TelefoneContato = faturamentoClienteTelefone.TelefoneContato;
                x.NomeContato = faturamentoClienteTelefone.NomeContato;
            });

            // UltimoContato is a number of days since the last seller contact. Condition 0 keeps
            // rows at or above UltimoContatoDias, 1 keeps rows at or below it, 2 keeps the
            // whole-day match, and any other value keeps all rows. A null UltimoContato fails
            // conditions 0, 1 and 2. For example, 12.7 with 12 days passes 0 and 2 (Floor gives
            // 12) but fails 1.
            return result.Where(x => parametros.UltimoContatoCondicao switch
            {
                0 =>
                    x.UltimoContato >= (double?)parametros.UltimoContatoDias,
                1 =>
                    x.UltimoContato <= (double?)parametros.UltimoContatoDias,
                2 =>
                    x.UltimoContato.HasValue && Math.Floor(x.UltimoContato.Value) == parametros.UltimoContatoDias,
                _ => true
            }).ToList();
        }

        /// <summary>
        /// Obtém uma lista de AgendaVendedorGeracaoAgendaClienteResult filtrado por cliente
        /// </summary>
        /// <param name="cliente">Cliente</param>
        /// <returns>Lista de AgendaVendedorGeracaoAgendaClienteResult</returns>
        public List<AgendaVendedorGeracaoAgendaClienteResult> ObterListaGeracaoAgendaCliente(int cliente)
        {
            // Computes the financing end date. Oracle adds whole calendar months, while the other
            // database adds 30 days per month. A 12-month term therefore adds twelve months in one
            // case and 360 days in the other.
            var dataAtual = DbContext.IsOracle() ? "add_months(FS.DTA_VENDA, FP.PRAZO_FINANCIAMENTO)" : "(FS.DTA_VENDA + (FP.PRAZO_FINANCIAMENTO * 30))";

            // Lists only vehicles where the client is the current owner. The model join requires a
            // VEI_MODELO row for the same company and model, so vehicles without a matching model
            // are left out.
            var sql = $@"   SELECT
                                   FS.CHASSI Chassi,
                                   FS.DTA_VENDA DtaVenda,
                                   MO.DES_MODELO DesModelo,
                                   FP.DTA_VEN_SEGURO DtaVenSeguro,
                                   FP.PRAZO_FINANCIAMENTO PrazoFinanciamento,
                                   {dataAtual} TerminoFinanciamento                                
                                FROM OFI_FICHA_PROPRIETARIO FP,
                                     OFI_FICHA_SEGUIMENTO FS,
                                     VEI_MODELO MO
                                WHERE 
                                    FP.CLIENTE = :Cliente
                                    AND FP.PROPRIETARIO_ATUAL = 'S'
                                    AND FS.CHASSI = FP.CHASSI
                                    AND MO.EMPRESA = FS.EMPRESA
                                    AND MO.MODELO = FS.MODELO";

            return DbContext.ObterLista<AgendaVendedorGeracaoAgendaClienteResult>(
                sql,
                new
                {
                    Cliente = cliente
                });
        }


        /// <summary>
        /// Returns an empty string when the fleet-type agenda is off, so the select list stays
        /// valid without the FRVTF and GU joins. The leading comma continues the list after
        /// UltimoContato.
        /// </summary>
        private static string InserirColunaUsuario(AgendaVendedorConfiguracoesGeraisModel configGeral)
        {
            if (!configGeral.HabilitarAgendaTipoFrota)
            {
                return "";
            }

            // Usuario is null when no FRVTF rule matched, even if the client has a seller.
            // AfterOpenListaGeracaoAgenda uses that null to fall back to the region's seller.
            return $@",  CAST((
                       CASE
                           WHEN FRVTF.VENDEDOR IS NULL
                               THEN NULL
                           ELSE GU.USUARIO
                           END
                       ) AS NUMERIC(7)) Usuario";
        }

        /// <summary>
        /// Follows the same rule as InserirColunaUsuario, so Usuario and NomeVendedor are either
        /// both present or both absent. The name is null whenever FRVTF did not match.
        /// </summary>
        private static string InserirColunaNomeVendedor(AgendaVendedorConfiguracoesGeraisModel configGeral)
        {
            if (!configGeral.HabilitarAgendaTipoFrota)
            {
                return "";
            }

            return $@",CAST((
                       CASE
                           WHEN FRVTF.VENDEDOR IS NULL
                               THEN NULL
                           ELSE GU.NOME
                       END
                       ) AS VARCHAR(40)) NomeVendedor";
        }

        /// <summary>
        /// Both branches return the days since the latest contact with ORIGEM 'V' for this company
        /// and dealer, or null when there is none.
        /// </summary>
        private string ColunaUltimoContato()
        {
            if (!DbContext.IsOracle())
            {
                // The non-Oracle branch uses SQL Server's DATEDIFF in days, which gives a whole
                // number of days.
                return $@"DATEDIFF(DAY, CAST((SELECT MAX(DTA_CONTATO) 
                                    FROM CAC_CONTATO
                                    WHERE EMPRESA = :Empresa
                                      AND REVENDA = :Revenda
                                      AND CLIENTE = CLI.CLIENTE
                                      AND ORIGEM  = 'V') AS DATE), GETDATE())";
            }

            // In Oracle the contact's time is dropped by the TO_CHAR/TO_DATE round trip, but
            // CURRENT_DATE keeps the current time, so the result has a fractional part cut to
            // three decimals. A contact three days ago, checked at 18:00, gives 3.75. This is why
            // the exact-days filter applies Math.Floor.
            return $@"TRUNC(CURRENT_DATE - TO_DATE(TO_CHAR((SELECT max(DTA_CONTATO)
				                                      FROM CAC_CONTATO
				                                      WHERE EMPRESA = :Empresa
					                                      AND REVENDA = :Revenda
					                                      AND CLIENTE = CLI.CLIENTE
					                                      AND ORIGEM = 'V'), 'DD/MM/YYYY'), 'DD/MM/YYYY'), 3)";
        }

        /// <summary>
        /// Each AplicarFiltro method appends zero or more fragments that start with AND; with no
        /// filters set, only a line break is returned.
        /// </summary>
        private static string ObterSqlFiltroGeracaoAgenda(AgendaVendedorGeracaoAgendaModel parametros)
        {
            StringBuilder sqlFiltro = new StringBuilder();
            // The year and model filter is collected separately and placed after all the others.
            // Placement does not change the result, because every fragment is ANDed.
            StringBuilder sqlAnoPeriodo = new StringBuilder();

            // The filters only append text, so their order only changes the layout of the SQL, not
            // the rows selected.
            AplicarFiltroCliente(parametros, sqlFiltro);
            AplicarFiltroDataContato(parametros, sqlFiltro);
            AplicarFiltroDtaSeguro(parametros, sqlFiltro);
            AplicarFiltroDtaFinanciamento(parametros, sqlFiltro);
            AplicarFiltroDtaAquisicao(parametros, sqlFiltro);
            AplicarFiltroAnoPeriodo(parametros, sqlAnoPeriodo);
            AplicarFiltroUsuarios(parametros, sqlFiltro);
            AplicarFiltroRamoAtividade(parametros, sqlFiltro);
            AplicarFiltroRegiao(parametros, sqlFiltro);
            AplicarFiltroRegiaoVendas(parametros, sqlFiltro);
            AplicarFiltroSegmento(parametros, sqlFiltro);
            AplicarFiltroCidade(parametros, sqlFiltro);
            AplicarFiltroApelido(parametros, sqlFiltro);
            AplicarFiltroNomeCliente(parametros, sqlFiltro);
            AplicarFiltroFamilia(parametros, sqlFiltro);
            AplicarFiltroGrupoFamilia(parametros, sqlFiltro);

            return sqlFiltro + Environment.NewLine + sqlAnoPeriodo;
        }
        /// <summary>
        /// Keeps clients who currently own a vehicle whose model belongs to a family whose family
        /// group is in the comma-separated GrupoFamilia list. The list is inserted through
        /// CNPUtils.SQLHigenizaInParametroInt.
        /// </summary>
        private static void AplicarFiltroGrupoFamilia(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.GrupoFamilia))
            {
                sqlFiltro.Append
                ($@"  AND CLI.CLIENTE IN (SELECT FP.CLIENTE
                                                      FROM OFI_FICHA_PROPRIETARIO FP,
                                                           OFI_FICHA_SEGUIMENTO FS,
                                                           VEI_MODELO VM,
                                                           VEI_FAMILIA VF
                                                      WHERE FP.PROPRIETARIO_ATUAL = 'S'
                                                        AND FS.CHASSI = FP.CHASSI
                                                        AND FS.EMPRESA = VM.EMPRESA
                                                        AND FS.MODELO = VM.MODELO
                                                        AND VM.EMPRESA = VF.EMPRESA
                                                        AND VM.FAMILIA = VF.FAMILIA
                                                        AND VF.FAMILIA_GRUPO IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.GrupoFamilia, "Grupo Familia", ",", ",")}))");
            }
        }
        /// <summary>
        /// Same ownership chain as the family-group filter but stops at VEI_MODELO, matching the
        /// model's FAMILIA against the Familia list.
        /// </summary>
        private static void AplicarFiltroFamilia(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.Familia))
            {
                sqlFiltro.Append
                ($@"  AND CLI.CLIENTE IN (SELECT FP.CLIENTE
                                                      FROM OFI_FICHA_PROPRIETARIO FP,
                                                           OFI_FICHA_SEGUIMENTO FS,
                                                           VEI_MODELO VM
                                                      WHERE FP.PROPRIETARIO_ATUAL = 'S'
                                                        AND FS.CHASSI = FP.CHASSI
                                                        AND FS.EMPRESA = VM.EMPRESA
                                                        AND FS.MODELO = VM.MODELO
                                                        AND VM.FAMILIA IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.Familia, "Família", ",", ",")}))");
            }
        }
        /// <summary>
        /// Prefix match on the client name through a bound parameter. "ANA" matches "ANA LIMA" but
        /// not "MARIANA".
        /// </summary>
        private static void AplicarFiltroNomeCliente(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.NomeCliente))
            {
                sqlFiltro.Append(" AND CLI.NOME LIKE CONCAT(:NomeCliente, '%')");
            }
        }
        /// <summary>
        /// Prefix match on CLI.FANTASIA, bound the same way as the name filter.
        /// </summary>
        private static void AplicarFiltroApelido(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.Apelido))
            {
                sqlFiltro.Append(" AND CLI.FANTASIA LIKE CONCAT(:Apelido, '%')");
            }
        }
        /// <summary>
        /// The condition on MUNICIPIO_ENTREGA is built entirely by CNPUtils.AjustaInSelect from the
        /// Cidade text and the arguments shown.
        /// </summary>
        private static void AplicarFiltroCidade(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.Cidade))
            {
                sqlFiltro.Append($" AND {CNPUtils.AjustaInSelect("MUNICIPIO_ENTREGA", parametros.Cidade, "in", 995, true)}");
            }
        }
        /// <summary>
        /// Matches the segment list against FAT_CLIENTE_SEGMENTO, not against CLI.SEGMENTO, so a
        /// client passes if any of its segment rows is listed.
        /// </summary>
        private static void AplicarFiltroSegmento(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {

            if (!string.IsNullOrEmpty(parametros.Segmento))
            {
                sqlFiltro.Append
                ($@"  AND EXISTS (SELECT SEG.CLIENTE
                                              FROM FAT_CLIENTE_SEGMENTO SEG
                                              WHERE SEG.CLIENTE = CLI.CLIENTE
                                                AND SEG.SEGMENTO IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.Segmento, "Segmento", ",", ",")}))");
            }
        }
        /// <summary>
        /// Uses the FAT_CLIENTE_REGIAO table rather than CLI.REGIAO, so the client passes if any of
        /// its sales-region rows is in the list.
        /// </summary>
        private static void AplicarFiltroRegiaoVendas(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.RegiaoVendas))
            {
                sqlFiltro.Append
                ($@"  AND EXISTS (SELECT FCR.CLIENTE
                                              FROM FAT_CLIENTE_REGIAO FCR
                                              WHERE FCR.CLIENTE = CLI.CLIENTE
                                                AND FCR.REGIAO IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.RegiaoVendas, "Região Vendas", ",", ",")}))");
            }
        }
        /// <summary>
        /// Compares only the client's own CLI.REGIAO column with the list.
        /// </summary>
        private static void AplicarFiltroRegiao(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.Regiao))
            {
                sqlFiltro.Append($@" AND CLI.REGIAO IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.Regiao, "Região", ",", ",")})");
            }
        }
        /// <summary>
        /// The same list is checked against both activity columns, so a client passes when either
        /// its first or its second activity is listed.
        /// </summary>
        private static void AplicarFiltroRamoAtividade(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.RamoAtividade))
            {
                sqlFiltro.Append
                ($@"  AND CLI.CLIENTE IN (SELECT CLIENTE
                                                      FROM FAT_PESSOA_JURIDICA
                                                      WHERE RAMO_ATIVIDADE IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.RamoAtividade, "Ramo de Atividade", ",", ",")})
                                                         OR RAMO_ATIVIDADE2 IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.RamoAtividade, "Ramo de Atividade", ",", ",")}))");
            }
        }
        /// <summary>
        /// Keeps clients linked to at least one seller of the requested company and dealer whose
        /// user is in the Usuarios list.
        /// </summary>
        private static void AplicarFiltroUsuarios(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.Usuarios))
            {
                sqlFiltro.Append
                ($@"  AND CLI.CLIENTE IN (SELECT FCV.CLIENTE
                                                      FROM FAT_CLIENTE_VENDEDOR FCV,
                                                           FAT_VENDEDOR FV
                                                      WHERE FCV.EMPRESA = FV.EMPRESA
                                                        AND FCV.REVENDA = FV.REVENDA
                                                        AND FCV.VENDEDOR = FV.VENDEDOR
                                                        AND FV.EMPRESA = :Empresa
                                                        AND FV.REVENDA = :Revenda
                                                        AND FV.USUARIO IN ({CNPUtils.SQLHigenizaInParametroInt(parametros.Usuarios, "Usuário", ",", ",")}))");
            }
        }
        /// <summary>
        /// Adds one IN subquery over currently owned vehicles. It can hold year conditions, a model
        /// condition or both, and the closing parenthesis is appended at the end.
        /// </summary>
        private static void AplicarFiltroAnoPeriodo(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlAnoPeriodo)
        {
            // With only an initial year, the column must equal it; with both years, BETWEEN is
            // used. For example, 2015 alone gives "= 2015" and 2015 to 2018 gives BETWEEN. With no
            // initial year, nothing is added.
            void SqlPeriodo(string coluna)
            {
                if (parametros.AnoVeiculoInicial != null && parametros.AnoVeiculoFinal == null)
                {
                    sqlAnoPeriodo.Append($" AND FS.{coluna} = :AnoVeiculoInicial");
                }

                if (parametros.AnoVeiculoInicial != null && parametros.AnoVeiculoFinal != null)
                {
                    sqlAnoPeriodo.Append($" AND FS.{coluna} BETWEEN :AnoVeiculoInicial AND :AnoVeiculoFinal");
                }
            }

            // Skips the filter unless a year column is chosen together with an initial year, or a
            // model is given. With only a model, the subquery holds just the model condition.
            if (((parametros.AnoFabricacao == false && parametros.AnoModelo == false) ||
                parametros.AnoVeiculoInicial == null) && string.IsNullOrEmpty(parametros.Modelo))
            {
                return;
            } 

            sqlAnoPeriodo.Append
            (@"  AND CLI.CLIENTE IN (SELECT FP.CLIENTE
                                                          FROM OFI_FICHA_PROPRIETARIO FP,
                                                               OFI_FICHA_SEGUIMENTO FS
                                                          WHERE FP.PROPRIETARIO_ATUAL = 'S'
                                                            AND FS.CHASSI = FP.CHASSI
                                                            AND FP.CLIENTE = CLI.CLIENTE");

            // When both year flags are true, both columns receive the same range, ANDed.
            if (parametros.AnoFabricacao)
            {
                SqlPeriodo("ANO_FABRICACAO");
            }

            if (parametros.AnoModelo)
            {
                SqlPeriodo("ANO_MODELO");
            }

            // The model condition also pins FS.EMPRESA to the requested company, and its IN clause
            // is built by CNPUtils.AjustaInSelect.
            if (!string.IsNullOrEmpty(parametros.Modelo))
            {
                sqlAnoPeriodo.Append
                   ($@"   AND FS.EMPRESA = :Empresa 
                                            AND {CNPUtils.AjustaInSelect("FS.MODELO", parametros.Modelo, "in", 900, true)}");
            }

            // Closes the IN subquery opened above; it must come after every optional condition.
            sqlAnoPeriodo.Append(')');
        }
        /// <summary>
        /// This and the next three date filters run only when their flag is not false and both
        /// range dates are set. They share :DtaInicial and :DtaFinal, so enabling several of them
        /// requires a match in every chosen date field within the same range.
        /// </summary>
        private static void AplicarFiltroDtaAquisicao(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if ((parametros.DtaAquisicao != false) &&
                (parametros.DtaInicial != null) &&
                (parametros.DtaFinal != null))
            {
                sqlFiltro.Append
                (@"  AND CLI.CLIENTE IN (SELECT CLIENTE
                                                      FROM OFI_FICHA_PROPRIETARIO
                                                      WHERE PROPRIETARIO_ATUAL = 'S'
                                                        AND CLIENTE = CLI.CLIENTE
                                                        AND DTA_AQUISICAO BETWEEN :DtaInicial AND :DtaFinal)");
            }
        }
        /// <summary>
        /// The financing end is approximated as sale date plus 30 days per month of term on both
        /// databases, unlike the Oracle branch of ObterListaGeracaoAgendaCliente.
        /// </summary>
        private static void AplicarFiltroDtaFinanciamento(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if ((parametros.DtaFinanciamento != false) &&
                (parametros.DtaInicial != null) &&
                (parametros.DtaFinal != null))
            {
                sqlFiltro.Append
                (@"  AND CLI.CLIENTE IN (SELECT CLIENTE
                                                      FROM OFI_FICHA_PROPRIETARIO
                                                      WHERE PROPRIETARIO_ATUAL = 'S'
                                                        AND CLIENTE = CLI.CLIENTE
                                                        AND (DTA_VENDA + (PRAZO_FINANCIAMENTO * 30)) BETWEEN :DtaInicial AND :DtaFinal)");
            }
        }
        /// <summary>
        /// Matches currently owned vehicles whose insurance expiry date falls inside the range.
        /// </summary>
        private static void AplicarFiltroDtaSeguro(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if ((parametros.DtaSeguro != false) &&
                (parametros.DtaInicial != null) &&
                (parametros.DtaFinal != null))
            {
                sqlFiltro.Append
                (@"  AND CLI.CLIENTE IN (SELECT CLIENTE
                                                      FROM OFI_FICHA_PROPRIETARIO
                                                      WHERE PROPRIETARIO_ATUAL = 'S'
                                                        AND CLIENTE = CLI.CLIENTE
                                                        AND DTA_VEN_SEGURO BETWEEN :DtaInicial AND :DtaFinal)");
            }
        }
        /// <summary>
        /// Matches contacts with ORIGEM 'V' for this company and dealer whose scheduled new-contact
        /// date falls inside the range.
        /// </summary>
        private static void AplicarFiltroDataContato(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if ((parametros.DtaNovoContato != false) &&
    (parametros.DtaInicial != null) &&
    (parametros.DtaFinal != null))
            {
                sqlFiltro.Append
                (@"  AND CLI.CLIENTE IN (SELECT CLIENTE
                                                      FROM CAC_CONTATO
                                                      WHERE EMPRESA = :Empresa
                                                        AND REVENDA = :Revenda
                                                        AND CLIENTE = CLI.CLIENTE
                                                        AND ORIGEM = 'V'
                                                        AND DTA_NOVO_CONTATO BETWEEN :DtaInicial AND :DtaFinal)");
            }
        }

        /// <summary>
        /// Each flag adds its own condition, so with both set, a client must be flagged 'S' in both
        /// SISTEMATICA and BOLSAO.
        /// </summary>
        private static void AplicarFiltroCliente(AgendaVendedorGeracaoAgendaModel parametros, StringBuilder sqlFiltro)
        {
            if (parametros.ClientesSistematica)
            {
                sqlFiltro.Append
                (@"  AND CLI.SISTEMATICA = 'S' ");
            }

            if (parametros.ClientesBolsao)
            {
                sqlFiltro.Append
                (@"  AND CLI.BOLSAO = 'S' ");
            }
        }
    }
}
