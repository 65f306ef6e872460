/*
 * Reads and maintains the brand's default lead parameters and supplies the lookup lists used to
 * edit them. The company code is read once from configuration in the constructor and drives the
 * two queries that take no company argument, while the remaining methods receive company and
 * dealer as arguments. Per-dealer defaults live in PRIRALOR_PARAMETROS, keyed by company and
 * dealer: UpdateDealerParametros writes a row inside one transaction and then re-reads it, and
 * GetDealerParametrosDefault reads it. Each listing method returns value/description pairs from
 * one table filtered by the given keys, and all SQL runs through the inherited DbContext.
 */
using MelveLin.Fabrica.PRIRALOR.Modulo.Config;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer;
using System.Threading.Tasks;
using System;
using MelveLin.DTO.Models.Fabrica.PRIRALOR;

namespace MelveLin.Fabrica.PRIRALOR.Modulo;
public class ParametrosDefaultModulo : BaseModulo
{
    /// <summary>
    /// Company code from the EMPRESA configuration entry, fixed at construction;
    /// GetRevendaPriralorOrgCode and GetPriralorParams filter by it instead of taking a company
    /// argument.
    /// </summary>
    public readonly int EmpresaParam;
    private readonly string _tabela = "PRIRALOR_PARAMETROS";
    /// <summary>
    /// Maps manufacturer organisation codes to local dealer numbers; only GetRevendaPriralorOrgCode
    /// queries it.
    /// </summary>
    private readonly string _tabelaDealer = "PRIRALOR_PARAMETROS_DEALER";
    public ParametrosDefaultModulo()
    {
        ReadConfigDat ConfigRead = new ReadConfigDat();
        EmpresaParam = ConfigRead.GetParameter<int>("EMPRESA");
    }

    /// <summary>
    /// Translates an organisation code into the dealer number for the configured company by reading
    /// the REVENDA column as an int.
    /// </summary>
    public int GetRevendaPriralorOrgCode(string orgCodeParam)
    {
        string sql = @"SELECT REVENDA FROM " + _tabelaDealer + " WHERE EMPRESA = :empresa AND ORG_CODE = :orgCode";
        return DbContext.ExecuteScalar<int>(sql, new { empresa = EmpresaParam, orgCode = orgCodeParam });
    }
    /// <summary>
    /// Builds the company-wide defaults as a single tuple of service model, vehicle family and
    /// formula. Two queries run: the first parameters row of the configured company, with the row
    /// limit written for each database (ROWNUM for Oracle, TOP 1 otherwise), and the first PRIRALOR
    /// family. Missing values are then filled in: a null service model becomes "GERAL", family 0
    /// takes the looked-up family, and a null formula becomes "1". Example: a row holding nulls and
    /// family 0, with a first family of 12, yields ("GERAL", 12, "1"). The list always holds
    /// exactly one entry.
    /// </summary>
    public List<(string, int, string)> GetPriralorParams()
    {
        string sql = "";
        if (DbContext.IsOracle())
        {
            sql = @"
                SELECT
                    EMPRESA AS Empresa, 
                    REVENDA AS Revenda,
                    MODELO_SERVICO AS ModeloServico, 
                    FORMULA_DEFAULT AS FormulaDefault,
                    FAMILIA_DEFAULT AS FamiliaDefault,
                    USUARIO_DEFAULT AS UsuarioDefault,
                    TIPO_CONTATO_DEFAULT AS TipoContatoDefault, 
                    SUB_TIPO_CONTATO_DEFAULT AS SubTipoContatoDefault, 
                    FORMA_CONTATO_DEFAULT AS FormaContatoDefault,
                    USUARIO_NOTIFICADO AS UsuarioNotificado,
                    DEPARTAMENTO_DEFAULT AS DepartamentoDefault
                FROM " + _tabela + " WHERE EMPRESA = :empresa AND ROWNUM = 1";
        }
        else
        {
            sql = @"
                SELECT TOP 1
                    EMPRESA AS Empresa, 
                    REVENDA AS Revenda,
                    MODELO_SERVICO AS ModeloServico, 
                    FORMULA_DEFAULT AS FormulaDefault,
                    FAMILIA_DEFAULT AS FamiliaDefault,
                    USUARIO_DEFAULT AS UsuarioDefault,
                    TIPO_CONTATO_DEFAULT AS TipoContatoDefault, 
                    SUB_TIPO_CONTATO_DEFAULT AS SubTipoContatoDefault, 
                    FORMA_CONTATO_DEFAULT AS FormaContatoDefault,
                    USUARIO_NOTIFICADO AS UsuarioNotificado,
                    DEPARTAMENTO_DEFAULT AS DepartamentoDefault
                FROM " + _tabela + " WHERE EMPRESA = @empresa";
        }
        // The same parameter object serves both SQL variants; only the placeholder prefix differs,
        // with : for Oracle and @ otherwise.
        PriralorParams parametros = DbContext.QueryFirst<PriralorParams>(sql, new { empresa = EmpresaParam });
        string sql2 = "";
        if (DbContext.IsOracle())
        {
            // Takes the first PRIRALOR family of the company, used only when the stored family default
            // is 0.
            sql2 = @"SELECT FAMILIA FROM VEI_FAMILIA WHERE MARCA = 'PRIRALOR' AND EMPRESA = :empresa AND ROWNUM = 1";
        }
        else
        {
            sql2 = @"SELECT TOP 1 FAMILIA FROM VEI_FAMILIA WHERE MARCA = 'PRIRALOR' AND EMPRESA = @empresa;";
        }

        // This query runs even when the stored family is set, and its result is discarded in that
        // case.
        var familiaDefault = DbContext.ExecuteScalar<int>(sql2, new { empresa = EmpresaParam });

        var priralorParams = new List<(string, int, string)>();
        var mService = parametros.ModeloServico != null ? parametros.ModeloServico : "GERAL";
        var familiaDefaultNow = parametros.FamiliaDefault != 0 ? parametros.FamiliaDefault : familiaDefault;
        var formulaDefault = parametros.FormulaDefault != null ? parametros.FormulaDefault : "1";
        priralorParams.Add((mService, familiaDefaultNow, formulaDefault));
        return priralorParams;
    }
    /// <summary>
    /// Reads one dealer's defaults from PRIRALOR_PARAMETROS rather than from the dealer mapping
    /// table, using the company and dealer passed in instead of EmpresaParam; the column aliases
    /// map each value onto PriralorParams.
    /// </summary>
    public async Task<PriralorParams> GetDealerParametrosDefault(string empresaParam, string revendaParam)
    {
        var sql = @"
                SELECT
                    EMPRESA AS Empresa, 
                    REVENDA AS Revenda,
                    MODELO_SERVICO AS ModeloServico, 
                    FORMULA_DEFAULT AS FormulaDefault,
                    FAMILIA_DEFAULT AS FamiliaDefault,
                    USUARIO_DEFAULT AS UsuarioDefault,
                    TIPO_CONTATO_DEFAULT AS TipoContatoDefault, 
                    SUB_TIPO_CONTATO_DEFAULT AS SubTipoContatoDefault, 
                    FORMA_CONTATO_DEFAULT AS FormaContatoDefault,
                    USUARIO_NOTIFICADO AS UsuarioNotificado,
                    DEPARTAMENTO_DEFAULT AS DepartamentoDefault
                FROM " + _tabela + " WHERE EMPRESA = :empresa AND REVENDA = :revenda";

        var parametrosDealer = await DbContext.QueryFirstAsync<PriralorParams>(sql, new { empresa = empresaParam, revenda = revendaParam });
        return parametrosDealer;
    }
    /// <summary>
    /// Upserts one dealer's defaults. A count, then an INSERT or UPDATE, all run in one
    /// transaction, and afterwards the stored row is read fresh and returned. Empresa and Revenda
    /// identify the row and are never changed by the UPDATE.
    /// </summary>
    public async Task<PriralorParams> UpdateDealerParametros(PriralorParams parametros)
    {
        var transaction = DbContext.BeginTrasaction();
        try
        {
            
            //Verificando se já existe um registro com aquela Revenda
            var SQLExistsType = $@"SELECT COUNT(*) FROM " + _tabela + " WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            // The count receives the transaction, so it runs in the same unit of work as the write
            // that follows.
            int ExistsType = await DbContext.ExecuteScalarAsync<int>(SQLExistsType, new { empresa = parametros.Empresa, revenda = parametros.Revenda }, transaction);

            //Se não existir ele cria o registro
            string SQLExec = "";
            if (ExistsType == 0)
            {
                // The values are positional with no column list, so their order must match the
                // table's column order: company, dealer, then the nine defaults in the order
                // shown.
                SQLExec = @"INSERT INTO " + _tabela + @" VALUES (
                        :empresa, 
                        :revenda, 
                        :modeloServico, 
                        :formulaDefault,
                        :familiaDefault,
                        :usuarioDefault,
                        :tipoContatoDefault, 
                        :subTipoContatoDefault, 
                        :formaContatoDefault,
                        :usuarioNotificado,
                        :departamentoDefault
                    )";
            }
            //Se existir ele edita o registro daquela revenda
            else
            {
                SQLExec = "UPDATE " + _tabela +
                    @" SET MODELO_SERVICO = :modeloServico,
                        FORMULA_DEFAULT = :formulaDefault,
                        FAMILIA_DEFAULT = :familiaDefault,
                        USUARIO_DEFAULT = :usuarioDefault,
                        TIPO_CONTATO_DEFAULT = :tipoContatoDefault, 
                        SUB_TIPO_CONTATO_DEFAULT = :subTipoContatoDefault, 
                        FORMA_CONTATO_DEFAULT = :formaContatoDefault,
                        USUARIO_NOTIFICADO = :usuarioNotificado,
                        DEPARTAMENTO_DEFAULT = :departamentoDefault
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            }
            // One parameter object serves both statements; the UPDATE uses empresa and revenda
            // only in its WHERE clause.
            DbContext.Execute(SQLExec, new
            {
                empresa = parametros.Empresa, 
                revenda = parametros.Revenda, 
                modeloServico = parametros.ModeloServico, 
                formulaDefault = parametros.FormulaDefault,
                familiaDefault = parametros.FamiliaDefault,
                usuarioDefault = parametros.UsuarioDefault,
                tipoContatoDefault = parametros.TipoContatoDefault,
                subTipoContatoDefault = parametros.SubTipoContatoDefault,
                formaContatoDefault = parametros.FormaContatoDefault,
                usuarioNotificado = parametros.UsuarioNotificado,
                departamentoDefault = parametros.DepartamentoDefault
            }, transaction);
            // The commit is reached only after the write succeeds; an exception from the count,
            // the write or the commit lands in the catch below.
            DbContext.CommitTransaction(transaction);
        }
        catch (Exception)
        {
            // The exception is rethrown after rollback, so the caller learns the save failed.
            DbContext.RollbackTransaction(transaction);
            throw;
        }
        
        // Reads back outside the transaction, after commit.
        var sql = @"
                SELECT
                    EMPRESA AS Empresa, 
                    REVENDA AS Revenda,
                    MODELO_SERVICO AS ModeloServico, 
                    FORMULA_DEFAULT AS FormulaDefault,
                    FAMILIA_DEFAULT AS FamiliaDefault,
                    USUARIO_DEFAULT AS UsuarioDefault,
                    TIPO_CONTATO_DEFAULT AS TipoContatoDefault, 
                    SUB_TIPO_CONTATO_DEFAULT AS SubTipoContatoDefault, 
                    FORMA_CONTATO_DEFAULT AS FormaContatoDefault,
                    USUARIO_NOTIFICADO AS UsuarioNotificado,
                    DEPARTAMENTO_DEFAULT AS DepartamentoDefault
                FROM " + _tabela + " WHERE EMPRESA = :empresa AND REVENDA = :revenda";

        var parametrosDealer = await DbContext.QueryFirstAsync<PriralorParams>(sql, new { empresa = parametros.Empresa, revenda = parametros.Revenda });
        return parametrosDealer;
    }
    /// <summary>
    /// Each listing method from here on maps a code column to ValorReferencia and a description
    /// column to DescReferencia, filtered only by the arguments it receives.
    /// </summary>
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemTipoContatoLeads(string Empresa)
    {
        var sql = @"
                SELECT 
                TIPO_CONTATO AS ValorReferencia,
                DES_TIPO_CONTATO AS DescReferencia
                FROM CAC_TIPO_CONTATO WHERE EMPRESA = :empresa";
        var tiposContatoLeads = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql, new { empresa = Empresa });
        return tiposContatoLeads;
    }
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemSubtipoContatoLeads(string Empresa, string TipoContato)
    {
        // Subtypes belong to a contact type, so the list is filtered by both company and type.
        var sql = @"
                SELECT 
                SUB_TIPO_CONTATO AS ValorReferencia, DES_SUB_TIPO_CONTATO AS DescReferencia
                FROM CAC_SUB_TIPO_CONTATO WHERE EMPRESA = :empresa AND TIPO_CONTATO = :tipoContato";
        var subTiposContatoLeads = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql, new { empresa = Empresa, tipoContato = TipoContato });
        return subTiposContatoLeads;
    }
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemFamiliaVeiculos(string Empresa)
    {
        // Only families of the PRIRALOR brand are listed, which is the same filter
        // GetPriralorParams uses for its fallback family.
        var sql = @"
                SELECT 
                FAMILIA AS ValorReferencia, DES_FAMILIA AS DescReferencia 
                FROM VEI_FAMILIA WHERE MARCA = 'PRIRALOR' AND EMPRESA = :empresa";
        var familiasLeads = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql, new { empresa = Empresa });
        return familiasLeads;
    }
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemFormaContatoLeads(string Empresa)
    {
        var sql = @"
                SELECT 
                FORMA_CONTATO AS ValorReferencia, DES_FORMA_CONTATO AS DescReferencia
                FROM CAC_FORMA_CONTATO cfc WHERE EMPRESA = :empresa";
        var formasContatoLeads = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql, new { empresa = Empresa });
        return formasContatoLeads;
    }
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemDepartamentoLeads(string Empresa, string Revenda)
    {
        // Departments are scoped to one dealer of the company.
        var sql = @"
                SELECT
                DEPARTAMENTO AS ValorReferencia, NOME AS DescReferencia
                FROM GER_DEPARTAMENTO gd 
                WHERE EMPRESA = :empresa AND REVENDA = :revenda";
        var departamentosLeads = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql, new { empresa = Empresa, revenda = Revenda });
        return departamentosLeads;
    }
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemVendedorLeads(string Empresa, string Revenda, string Departamento)
    {
        // Salespeople are narrowed by company, dealer and department, then sorted by name.
        var sql = @"
                SELECT 
                USUARIO AS ValorReferencia, NOME AS DescReferencia
                FROM FAT_VENDEDOR 
                WHERE EMPRESA = :empresa AND REVENDA = :revenda AND DEPARTAMENTO = :departamento
                ORDER BY NOME ASC";
        var responsaveis = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql, new { empresa = Empresa, revenda = Revenda, departamento = Departamento});
        return responsaveis;
    }
    public async Task<List<ReferenciaValorDescricaoModel>> ListagemUsuarioNotificado()
    {
        // Takes no filter, so every row of GER_USUARIO is returned, sorted by name.
        var sql = @"
                SELECT 
                USUARIO AS ValorReferencia, NOME AS DescReferencia
                FROM GER_USUARIO
                ORDER BY NOME ASC";
        var responsaveis = await DbContext.ObterListaAsync<ReferenciaValorDescricaoModel>(sql);
        return responsaveis;
    }
    public async Task<List<ReferenciaValorDescricaoStringModel>> ListagemFormulaVeiculos(string Empresa)
    {
        // Formulas flagged INATIVO_CONSULTAS = 'S' are excluded, and rows with any other value
        // remain. The string-valued model matches FormulaDefault, which GetPriralorParams handles
        // as a string.
        var sql = @"
                SELECT 
                FORMULA AS ValorReferencia,
                DES_FORMULA AS DescReferencia
                FROM VEI_FORMULA_CUSTEIO WHERE EMPRESA = :empresa AND INATIVO_CONSULTAS <> 'S'";
        var formulasVeiculos = await DbContext.ObterListaAsync<ReferenciaValorDescricaoStringModel>(sql, new { empresa = Empresa });
        return formulasVeiculos;
    }
    public async Task<List<ReferenciaValorDescricaoStringModel>> ListagemModeloServicosVeiculos(string Empresa)
    {
        // Also returned with string values, matching ModeloServico, which GetPriralorParams
        // handles as a string with "GERAL" as its fallback.
        var sql = @"
                SELECT 
                MODELO_SERVICO AS ValorReferencia,
                DES_MODELO_SERVICO AS DescReferencia
                FROM OFI_MODELO_SERVICO WHERE EMPRESA = :empresa";
        var modelosServico = await DbContext.ObterListaAsync<ReferenciaValorDescricaoStringModel>(sql, new { empresa = Empresa });
        return modelosServico;
    }
}
