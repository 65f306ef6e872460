/*
 * Reads and writes rows of the FAT_CATEGORIA_CLIENTE table, and builds the pickers and fixed
 * option lists that screens use to choose a customer category. Every method works through the
 * DbContext inherited from BaseModulo. Insert, update and delete each run their statement first
 * and then record the change through the shared FuncoesGerais helper, passing an action letter and
 * before and after images of the row. Update and delete first read the current row with the shared
 * select, because after the write the old values are gone. The select, insert and update
 * statements list the same columns and must be changed together.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo;

public class FatCategoriaClienteModulo : BaseModulo, IFatCategoriaClienteModulo
{
    /// <summary>
    /// Used only after insert, update and delete, to write the change-log entry for
    /// FAT_CATEGORIA_CLIENTE.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais;

    /// <summary>
    /// Chaining to the other constructor with null first builds a FuncoesGerais from null. This
    /// body then replaces it with one built from the DbContext property the base class exposes.
    /// </summary>
    public FatCategoriaClienteModulo() : this(null)
    {
        _funcoesGerais = new FuncoesGerais(DbContext);
    }
    public FatCategoriaClienteModulo(IMelveLinDbContext dbContext) : base(dbContext) 
    {
        _funcoesGerais = new FuncoesGerais(dbContext);
    }
    /// <summary>
    /// Returns every row as a full model, ordered by the numeric key, by appending an order clause
    /// to the shared select.
    /// </summary>
    public List<FatCategoriaClienteModel> GetFatCategoriaClienteModulo()
    {
        var sqlUpdate = GetSelectString() +
                        $" order by CATEGORIA";

        return DbContext.ObterLista<FatCategoriaClienteModel>(sqlUpdate);
    }

    /// <summary>
    /// Each alias is the same name the insert and update statements use as a bind parameter, so a
    /// column added here needs a matching parameter there. FONTE, for instance, is read as
    /// fonteFornecedora and written from :fonteFornecedora. The trailing space lets callers append
    /// where or order clauses.
    /// </summary>
    private static string GetSelectString()
    {
        var sqlUpdate = $@"select 
                                     CATEGORIA as categoria,
                                     DES_CATEGORIA_CLIENTE as desCategoriaCliente,
                                     LINHA_RMP as linhaRmp,
                                     LINHA_RMP_VW as linhaRmpVw,
                                     CONHECIMENTO_FRETE as conhecimentoFrete,
                                     OBJETIVO_VENDAS as objetivoVendas,
                                     PERDESCONTO as perdesconto,
                                     INDICA_CONTRATO as indicaContrato,
                                     VENDAS_REALIZADAS as vendasRealizadas,
                                     INDICA_SEGURADORA as indicaSeguradora, 
                                     ISS_RETIDO as issRetido, 
                                     FROTISTA as frotista, 
                                     SOMA_IPI_BASE_ICMS as somaIpiBaseIcms,
                                     IMPRIME_VAL_APROX_IMPOSTOS as imprimeValAproxImpostos, 
                                     SOMA_IPI_BASE_ICMS_CALC_ST as somaIpiBaseIcmsCalcSt,
                                     CONSUMIDOR_FINAL as consumidorFinal, 
                                     CATEGORIA_SPEEDER as categoriaSpeeder,
                                     INATIVO_CONSULTAS as inativoConsultas,
                                     CODIGO_MYHONDA as codigoMyLorneren,
                                     SEGMENTO as segmento,                
                                     CATEGORIA_PRIM as categoriaPrim ,           
                                     CATEGORIA_GUDB as categoriaGudb,
                                     CAT_CLIENTE_AUTOSERVICE as catClienteAutoservice, 
                                     OBRIGA_SINISTRO_DADOS_ADIC as obrigaSinistroDadosAdic,
                                     USUARIOS_LIBERADOS as usuariosLiberados,
                                     FONTE_PAGADORA_AUTOSERVICE as FontePagadoraAutoService,
                                     FONTE as fonteFornecedora
                     from FAT_CATEGORIA_CLIENTE ";
        return sqlUpdate;
    }

    /// <summary>
    /// The :name parameters are filled from the properties of model with the same names, so the
    /// model must carry every column listed.
    /// </summary>
    public void PostFatCategoriaCliente(FatCategoriaClienteModel model)
    {
        var sqlUpdate = $@"insert into FAT_CATEGORIA_CLIENTE 
                                                    ( CATEGORIA , 
                                          DES_CATEGORIA_CLIENTE , 
                                                      LINHA_RMP , 
                                                   LINHA_RMP_VW , 
                                             CONHECIMENTO_FRETE , 
                                                OBJETIVO_VENDAS , 
                                                    PERDESCONTO , 
                                                INDICA_CONTRATO , 
                                              VENDAS_REALIZADAS , 
                                              INDICA_SEGURADORA , 
                                                     ISS_RETIDO , 
                                                       FROTISTA , 
                                             SOMA_IPI_BASE_ICMS , 
                                     IMPRIME_VAL_APROX_IMPOSTOS , 
                                     SOMA_IPI_BASE_ICMS_CALC_ST , 
                                               CONSUMIDOR_FINAL , 
                                              CATEGORIA_SPEEDER ,
                                              INATIVO_CONSULTAS , 
                                                 CODIGO_MYHONDA ,
                                                       SEGMENTO ,                
                                                 CATEGORIA_PRIM ,            
                                                 CATEGORIA_GUDB ,
                                        CAT_CLIENTE_AUTOSERVICE , 
                                     OBRIGA_SINISTRO_DADOS_ADIC ,
                                             USUARIOS_LIBERADOS ,
                                     FONTE_PAGADORA_AUTOSERVICE ,
                                                          FONTE )
                                values
                                    (:categoria, :desCategoriaCliente, :linhaRmp, :linhaRmpVw, 
                                    :conhecimentoFrete, :objetivoVendas, :perdesconto, :indicaContrato, :vendasRealizadas, :indicaSeguradora,
                                    :issRetido, :frotista, :somaIpiBaseIcms, :imprimeValAproxImpostos, :somaIpiBaseIcmsCalcSt, 
                                    :consumidorFinal, :categoriaSpeeder, :inativoConsultas, :codigoMyLorneren, :segmento, 
                                    :categoriaPrim, :categoriaGudb, :catClienteAutoservice, :obrigaSinistroDadosAdic, :usuariosLiberados, :FontePagadoraAutoService,
                                    :fonteFornecedora)";

        DbContext.Execute(sqlUpdate, model);
        // Runs only after the insert returns without an exception. The action is "I", the key is
        // the new category, and model serves as both before and after image, since no earlier row
        // exists.
        _funcoesGerais.GravaLogAlteracao(
            1,
            1,
            "I",
            "FAT_CATEGORIA_CLIENTE",
            model.categoria.ToString(),
            model,
            model);
    }

    /// <summary>
    /// The categoria argument picks the row to change, while model.categoria is written into
    /// CATEGORIA, so the key itself can change. For example, with categoria 5 and model.categoria
    /// 7, row 5 becomes row 7 and the log entry is keyed "7".
    /// </summary>
    public void PutFatCategoriaCliente(FatCategoriaClienteModel model, int categoria)
    {
        // Read before the update so the log can hold the values the row had before this call.
        var originalModel = DbContext.Obter<FatCategoriaClienteModel>(GetSelectString() + $" where CATEGORIA = {categoria}");

        var sqlUpdate = $@"update FAT_CATEGORIA_CLIENTE set
                                     CATEGORIA = :categoria,
                                     DES_CATEGORIA_CLIENTE = :desCategoriaCliente,
                                     LINHA_RMP = :linhaRmp,
                                     LINHA_RMP_VW = :linhaRmpVw,
                                     CONHECIMENTO_FRETE = :conhecimentoFrete,
                                     OBJETIVO_VENDAS = :objetivoVendas,
                                     PERDESCONTO = :perdesconto,
                                     INDICA_CONTRATO = :indicaContrato,
                                     VENDAS_REALIZADAS = :vendasRealizadas,
                                     INDICA_SEGURADORA = :indicaSeguradora, 
                                     ISS_RETIDO = :issRetido, 
                                     FROTISTA = :frotista, 
                                     SOMA_IPI_BASE_ICMS = :somaIpiBaseIcms,
                                     IMPRIME_VAL_APROX_IMPOSTOS = :imprimeValAproxImpostos, 
                                     SOMA_IPI_BASE_ICMS_CALC_ST = :somaIpiBaseIcmsCalcSt,
                                     CONSUMIDOR_FINAL = :consumidorFinal, 
                                     CATEGORIA_SPEEDER = :categoriaSpeeder,
                                     INATIVO_CONSULTAS = :inativoConsultas,
                                     CODIGO_MYHONDA = :codigoMyLorneren,
                                     SEGMENTO = :segmento,                
                                     CATEGORIA_PRIM = :categoriaPrim ,           
                                     CATEGORIA_GUDB = :categoriaGudb,
                                     CAT_CLIENTE_AUTOSERVICE = :catClienteAutoservice, 
                                     OBRIGA_SINISTRO_DADOS_ADIC = :obrigaSinistroDadosAdic,
                                     USUARIOS_LIBERADOS = :usuariosLiberados,
                                     FONTE_PAGADORA_AUTOSERVICE = :FontePagadoraAutoService,
                                     FONTE = :fonteFornecedora
                                where
                                    CATEGORIA = {categoria}";

        // Every column is overwritten from model, so fields the caller leaves unset are written as
        // they stand rather than kept.
        DbContext.Execute(sqlUpdate, model);
        // Action "A" logs the row read earlier as the before image and model as the after image.
        _funcoesGerais.GravaLogAlteracao(
            1,
            1,
            "A",
            "FAT_CATEGORIA_CLIENTE",
            model.categoria.ToString(),
            originalModel,
            model);
    }

    public void DeleteFatCategoriaCliente(int categoria)
    {
        // Read before deleting, because the row cannot be read once it is gone, and the log needs
        // its last values.
        var originalModel = DbContext.Obter<FatCategoriaClienteModel>(GetSelectString() +
            $" where CATEGORIA = {categoria}");

        var sqlUpdate = $@"delete from FAT_CATEGORIA_CLIENTE 
                                where
                                    CATEGORIA = {categoria}";
        // No parameter object is passed, since the key is already written into the statement text.
        DbContext.Execute(sqlUpdate);
        // Action "E" is keyed by the categoria argument, and the pre-delete row is passed as both
        // images, because no after state exists.
        _funcoesGerais.GravaLogAlteracao(
            1,
            1,
            "E",
            "FAT_CATEGORIA_CLIENTE",
            categoria.ToString(),
            originalModel,
            originalModel);
    }
    /// <summary>
    /// Builds a category picker over all categories, seeded with the keys already chosen in
    /// dados.Selecionados. Unlike SelRegistroFatCategoriaCliente, it runs the query before
    /// returning.
    /// </summary>
    public SelRegistro SelecionarCategoriasCliente(SelecionadosCategoria dados, bool multiplaEscolha = true)
    {
        var selecao = new SelRegistro();
        var sql = @"SELECT
                                    CATEGORIA, 
                                    DES_CATEGORIA_CLIENTE
                                 FROM FAT_CATEGORIA_CLIENTE
                                 ORDER BY CATEGORIA";

        // False marks the key as numeric, matching the integer CATEGORIA column.
        selecao.fChaveTipoString = false;
        selecao.fCampoChave = "Categoria";
        selecao.fCampoDescricao = "Descrição";
        // Fields within a record are split by ";" and records by ",". The other pickers in this
        // class use "." between fields instead.
        selecao.fSeparadorCampo = ";";
        selecao.fSeparadorRegistro = ",";
        selecao.fCommandText = sql;

        selecao.Colunas = new string[2] { "Categoria", "Descrição" };
        selecao.fIndice = 0;
        selecao.fMultiplaEscolha = multiplaEscolha;
        selecao.fSelecionados = dados.Selecionados;

        // Runs fCommandText with the settings above, so the returned object already holds the
        // query result.
        selecao.execute();

        return selecao;
    }
    /// <summary>
    /// Returns only key and description pairs, ordered by key, for filling drop-down lists.
    /// </summary>
    public List<ComboFatCategoriaCliente> ComboFatCategoriaCliente()
    {
        var sqlComando = @"select CATEGORIA as categoria,
                                        DES_CATEGORIA_CLIENTE as desCategoriaCliente
                                 from FAT_CATEGORIA_CLIENTE
                                 order by CATEGORIA";

        var dados = DbContext.ObterLista<ComboFatCategoriaCliente>(sqlComando, true);

        return dados;
    }

    /// <summary>
    /// The picker as the fiscal-code screens open it: several categories may be chosen when
    /// duplicating.
    /// </summary>
    public SelRegistro SelRegistroFatCategoriaCliente(bool isDuplicacao = false)
        => SelRegistroFatCategoriaCliente(isDuplicacao, null);

    /// <summary>
    /// Returns the picker configured but not run, with nothing preselected. A non-empty campoChave
    /// replaces both the key field name and the first column header, while null or empty keeps
    /// "Código". Calling with one bool argument selects the one-parameter overload above, which
    /// forwards here with an explicit null.
    /// </summary>
    public SelRegistro SelRegistroFatCategoriaCliente(bool multipla, string campoChave = null)
    {
        var selecaoRegistro = new SelRegistro();

        selecaoRegistro.fChaveTipoString = false;
        selecaoRegistro.fCampoChave = "Código";
        selecaoRegistro.fSeparadorCampo = ".";
        selecaoRegistro.fSeparadorRegistro = ",";
        selecaoRegistro.Colunas = new string[2] { "Código", "Descrição" };
        selecaoRegistro.fCommandText = @"select CATEGORIA as categoria,
                                            DES_CATEGORIA_CLIENTE as desCategoriaCliente
                                         from FAT_CATEGORIA_CLIENTE
                                         order by CATEGORIA";
        selecaoRegistro.fIndice = 0;
        selecaoRegistro.fMultiplaEscolha = multipla;
        selecaoRegistro.fSelecionados = "";

        if (!string.IsNullOrEmpty(campoChave))
        {
            selecaoRegistro.fCampoChave = campoChave;
            selecaoRegistro.Colunas = new string[2] { campoChave, "Descrição" };
        }

        return selecaoRegistro;
    }

    /// <summary>
    /// Runs the full select for one key, and returns true when a row comes back, as an existence
    /// check before insert or update.
    /// </summary>
    public bool VerificaBanco(int categoria)
    {
        var sql = GetSelectString() +
                  $" where CATEGORIA = {categoria}";
                  
        return DbContext.Obter<FatCategoriaClienteModel>(sql) is not null;
    }

    /// <summary>
    /// Each Tipos pairs a code with its label. The leading null pair gives lists a blank choice.
    /// Codes here are letters, and the number in the label is only a display order; for example,
    /// "A" is shown as "1 - ...".
    /// </summary>
    public List<Tipos> CategoriaGUDB()
    {
        return new List<Tipos>()
        {
            new Tipos(null, null),
            new Tipos("A", "1 - Authorized Repair Centers"),
            new Tipos("B", "2 - Body Shop"),
            new Tipos("D", "3 - Dealer to Dealer"),
            new Tipos("F", "4 - Fleet"),
            new Tipos("G", "5 - Government"),
            new Tipos("I", "6 - Internal"),
            new Tipos("J", "7 - Jobber"),
            new Tipos("R", "8 - Retail"),
            new Tipos("W", "9 - Wholesale"),
            new Tipos("U", "10 - Unknown")
        };
    }

    /// <summary>
    /// The codes are the strings "1" through "11", not integers, after the blank entry.
    /// </summary>
    public List<Tipos> CategoriaPrim()
    {
        return new List<Tipos>()
        {
            new Tipos(null, null),
            new Tipos("1", "1 - Pontos Assistenciais"),
            new Tipos("2", "2 - Vendas Balcão"),
            new Tipos("3", "3 - Vendas Governo(Autoridades Locais e Públicas)"),
            new Tipos("4", "4 - Frotista"),
            new Tipos("5", "5 - Concessionárias Franquiadas LANRERIA Outras Marcas"),
            new Tipos("6", "6 - Varejistas, Lojas de Peças"),
            new Tipos("7", "7 - Concessionárias de Outras Montadoras Não LANRERIA"),
            new Tipos("8", "8 - Concessionárias da Mesma Marca Franquiada"),
            new Tipos("9", "9 - Seguradoras"),
            new Tipos("10", "10 - Oficinas Especializadas"),
            new Tipos("11", "11 - Retíficas")
        };
    }

    /// <summary>
    /// Fourteen string codes follow the blank entry, and each label carries no code prefix.
    /// </summary>
    public List<Tipos> Segmento()
    {
        return new List<Tipos>()
        {
            new Tipos(null, null),
            new Tipos("1", "Oficina Mecânica CNPJ"),
            new Tipos("2", "Oficina Mecânica CPF"),
            new Tipos("3", "Lojas de peças"),
            new Tipos("4", "Seguradora"),
            new Tipos("5", "Governo"),
            new Tipos("6", "Funcionário"),
            new Tipos("7", "Frotista"),
            new Tipos("8", "PF/ venda normal"),
            new Tipos("9", "Rede Teltara"),
            new Tipos("10", "Oficina Especializada - Auto Center"),
            new Tipos("11", "Oficina Especializada - Funilaria e Pintura"),
            new Tipos("12", "Oficina Especializada - Retifica"),
            new Tipos("13", "Oficina Especializada - Elétrica"),
            new Tipos("14", "Outros ")
        };
    }

    /// <summary>
    /// Codes are two-character strings, so "01" and "1" are different values. "99" stands apart
    /// from the 01 to 07 run.
    /// </summary>
    public List<Tipos> CategoriaSpeeder()
    {
        return new List<Tipos>()
        {
            new Tipos(null, null),
            new Tipos("01", "01. Oficina homologada"),
            new Tipos("02", "02. Agente (Tordavik)"),
            new Tipos("03", "03. Eurorepar / Motaquip"),
            new Tipos("04", "04. Oficina independente (RI): Mecânico e Conserto automobilítico"),
            new Tipos("05", "05. Funilaria"),
            new Tipos("06", "06. Grandes contas (Frotas e Administração"),
            new Tipos("07", "07. Vendas entre distribuitores de Peças (DOPR)"),
            new Tipos("99", "99. Outro ou não definido")
        };
    }

    /// <summary>
    /// Each code carries one label for PF and one for PJ, except code 11, which lists only a PJ
    /// meaning.
    /// </summary>
    public List<Tipos> CodigoMyhonda()
    {
        return new List<Tipos>()
        {
            new Tipos(null, null),
            new Tipos("1",  "1. Cliente da Loja (PF) / Cliente da Loja (PJ)"),
            new Tipos("2",  "2. Pessoas com Deficiência (PF) / Grupo Lorneren (PJ)"),
            new Tipos("3",  "3. Diplomata (PF) / Coligadas (PJ)"),
            new Tipos("4",  "4. Funcionário Lorneren (PF) / Distribuidores (PJ)"),
            new Tipos("5",  "5. Funcionários Coligadas (PF) / Locadora (PJ)"),
            new Tipos("6",  "6. VIP (PF) / Frotista Empresa (PJ)"),
            new Tipos("7",  "7. Jornalista (PF) / Fornecedor (PJ)"),
            new Tipos("8",  "8. Taxista (PF) / Associações (PJ)"),
            new Tipos("9",  "9. Frotista (PF) / Consulado (PJ)"),
            new Tipos("10", "10. Fornecedores Lorneren (PF) Banco (PJ)"),
            new Tipos("11", "11. Governo(PJ)")
        };
    }

    /// <summary>
    /// Empresa and Revenda only narrow which FAT_CLIENTE rows join. Because the join is left, every
    /// category is still returned, and distinct collapses the repeated rows produced when several
    /// clients share a category. The key is treated as a string here, unlike in the other pickers,
    /// and the query has no order clause.
    /// </summary>
    public SelRegistro SelRegistroCategoriaCliente(SelRegistroCategoriaClienteModel pFiltro, bool multiplaEscolha = true)
    {
        var sqlComando = $@"select distinct FAT_CATEGORIA_CLIENTE.CATEGORIA, FAT_CATEGORIA_CLIENTE.DES_CATEGORIA_CLIENTE 
                            from FAT_CATEGORIA_CLIENTE left join FAT_CLIENTE ON 
                            FAT_CATEGORIA_CLIENTE.CATEGORIA = FAT_CLIENTE.CATEGORIA AND FAT_CLIENTE.EMPRESA_ORIGEM = {pFiltro.Empresa}
                             AND FAT_CLIENTE.REVENDA_ORIGEM = {pFiltro.Revenda} ";

        // Runs the query immediately, preselecting pFiltro.Selecionados.
        var registroSelecao = new SelRegistro
        {
            fChaveTipoString = true,
            fCampoChave = "Código",
            fCampoDescricao = "Descrição",
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            fCommandText = sqlComando,
            Colunas = new string[] { "Código", "Descrição" },
            fIndice = 0,
            fMultiplaEscolha = multiplaEscolha,
            fSelecionados = pFiltro.Selecionados
        };

        registroSelecao.execute();

        return registroSelecao;
    }

    /// <summary>
    /// Returns the lowest key among categories flagged 'S' for CONSUMIDOR_FINAL and 'N' for
    /// INATIVO_CONSULTAS. For example, if categories 3 and 8 qualify, it returns 3. When none
    /// match, MIN yields NULL, which the nullable int carries back.
    /// </summary>
    public int? ObterPrimeiraCategoriaConsumidorFinal()
    {
        return DbContext.ExecuteScalar<int?>("select MIN(CATEGORIA) from FAT_CATEGORIA_CLIENTE where CONSUMIDOR_FINAL = 'S' and INATIVO_CONSULTAS = 'N'");
        
    }

    /// <summary>
    /// Counts categories whose CAT_CLIENTE_AUTOSERVICE equals the given code, and returns true when
    /// at least one is linked. The anonymous object's property name must stay codCategoria to bind
    /// :codCategoria.
    /// </summary>
    public bool VerificaVinculoCategoriaClienteAutoServiceVw(string codCategoria)
    {
        var sql = @"select count(1) from FAT_CATEGORIA_CLIENTE
                                                where CAT_CLIENTE_AUTOSERVICE = :codCategoria ";

        var quantidade = DbContext.ObterScalar<int>(sql, new { codCategoria });

        return quantidade > 0;
    }
}
