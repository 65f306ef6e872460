/*
 * Builds the data behind a record-selection list. SelRegistro.execute runs fCommandText through
 * DbContext.Query and turns each returned row into a dictionary. Through GetTable and
 * GetTableValues it fills FListaColunas with a title, bind name, width and type for each entry in
 * Colunas, and fills FTClientDataSet with the query data, so Colunas must be set before execute.
 * SelRegistroListaFixa<T> and SelRegistroPergunta instead take in-memory lists, hide
 * FTClientDataSet with a typed list and build a two-column FListaColunas. The small model classes
 * are row and filter shapes for those lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;


namespace MelveLin.Utils.CNPComponentes
{
    public class BuscaSelRegistro : BaseModulo
    {
        #region Propriedades
        public string Selecionados { get; set; }
        #endregion
        public BuscaSelRegistro() : this(null) { }
        public BuscaSelRegistro(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
    }
    public class SqlRegistroVendedorModel
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }
    public class SelRegistro : BaseModulo
    {


        #region Propriedades
        public DataTable FTClientDataSet { get; set; }
        public DataTable FListaColunas { get; set; }
        public string[] Colunas { get; set; }
        public int[] LarguraColunas { get; set; }
        public TipoColunaSelRegistro[] TiposColunas { get; set; }
        public string fCommandText { get; set; }
        public bool fChaveTipoString { get; set; }
        public int fUsuario { get; set; }
        public int fFuncaoPermissao { get; set; }
        public string fCampoChave { get; set; }
        public string fCaption { get; set; }
        public string fSeparadorCampo { get; set; }
        public string fSeparadorRegistro { get; set; }
        public bool fMultiplaEscolha { get; set; }
        public int fIndice { get; set; }
        public string fSelecionados { get; set; }
        public string fCampoDescricao { get; set; }
        public string fCampoMarca { get; set; }
        public string fCampoEmail { get; set; }
        public string fCampoCpf { get; set; }
        public object Parameters { get; set; }
        #endregion

        /// <summary>
        /// Defaults: multiple choice is on, ";" separates fields and "," separates records.
        /// </summary>
        public SelRegistro()
        {
            fCommandText = "";
            fCaption = "Selecione um Registro";
            fMultiplaEscolha = true;
            fChaveTipoString = false;
            fSeparadorCampo = ";";
            fSeparadorRegistro = ",";
            fFuncaoPermissao = 0;
            fUsuario = 0;
            fIndice = 0;

        }

        public void execute()
        {
            // Missing parameters become an empty anonymous object, so the query receives an object
            // rather than null.
            if (Parameters == null)
                Parameters = new { };
                


            // The casts require the query to return a List<object> whose rows implement
            // IDictionary<string, object>; otherwise they throw InvalidCastException.
            List<IDictionary<string, object>> resultado = ((List<object>)DbContext.Query<object>(fCommandText, (dynamic)Parameters)).Select(resultDictionary => (IDictionary<string, object>)resultDictionary).ToList();
            IDictionary<string, object> firstResult = resultado.FirstOrDefault();

            // Column names come from the first row only. With no rows this stays null, and
            // GetTable falls back to the Colunas titles as bind names.
            List<string> propertyNames = firstResult != null ? firstResult.Keys.ToList() : null;

            FListaColunas = new DataTable();
            FListaColunas.Columns.Add("titulo");
            FListaColunas.Columns.Add("bind");
            FListaColunas.Columns.Add("largura");
            FListaColunas.Columns.Add("tipo");
            // GetTable must run before GetTableValues, because it fills FListaColunas, rebuilt on
            // every call, and returns the empty table whose columns receive the values.
            var dtt = GetTable(propertyNames, firstResult);

            FTClientDataSet = GetTableValues(resultado, dtt);
        }

        public DataTable GetTable(List<string> properties, IDictionary<string, object> firstResult)
        {
            DataTable dt = new DataTable();

            if (properties == null)
                properties = new List<string>();

            // The loop follows Colunas rather than the query columns and pairs them by position.
            // Titles {"Código", "Nome"} with query columns CODIGO and NOME give the bind names
            // "codigo" and "nome". When the query has rows, it must return at least as many
            // columns as Colunas has entries.
            for (var i = 0; i < Colunas.Length; i++)
            {
                var nomeBanco = properties.Count == 0 ? Colunas[i] : properties[i];
                DataRow row;
                row = FListaColunas.NewRow();
                row[0] = Colunas[i];
                row[1] = nomeBanco.ToLower();
                // Width 200 and type STRING apply unless LarguraColunas or TiposColunas has an
                // entry at this index, so shorter arrays only cover the leading columns.
                row[2] = 200; // Largura            
                row[3] = TipoColunaSelRegistro.STRING;

                if (LarguraColunas != null)
                    if (LarguraColunas.Length >= i + 1)
                        row[2] = LarguraColunas[i];

                if (TiposColunas != null)
                    if (TiposColunas.Length >= i + 1)
                        row[3] = TiposColunas[i];

                FListaColunas.Rows.Add(row);
                DataColumn column = new DataColumn
                {
                    ColumnName = nomeBanco.ToLower()
                };
                // The column type is taken from the first row's value. When that value is null, or
                // there are no rows, the column keeps DataColumn's default string type.
                // properties[i] and nomeBanco are the same key here.
                if (firstResult != null)
                    if (firstResult[properties[i]] != null)
                    {
                        column.DataType = firstResult[nomeBanco].GetType();
                    }
                // Column names are lowercased. DataTable name lookups ignore case when only one
                // column matches, so the original-case keys used in GetTableValues still find
                // them.
                dt.Columns.Add(column);
            }

            return dt;
        }
        public static DataTable GetTableValues(List<IDictionary<string, object>> resultDictionary, DataTable resultTable)
        {

            // Aplicando o resultado
            for (int rowIndex = 0; rowIndex < resultDictionary.Count; rowIndex++)
            {
                DataRow row;
                row = resultTable.NewRow();
                IDictionary<string, object> resultDict = resultDictionary[rowIndex];

                // Each dictionary becomes one row. Keys with no matching column are skipped, and
                // null values are stored as DBNull.Value.
                foreach (var key in resultDict.Keys)
                {
                    if (ContainColumn(key, resultTable))
                    {
                        if (resultDict[key] == null)
                            row[key] = DBNull.Value;
                        else
                            row[key] = resultDict[key];
                    }

                }
                resultTable.Rows.Add(row);
            }

            return resultTable;

        }

        private static bool ContainColumn(string columnName, DataTable table)
        {
            if (table.Columns.Contains(columnName))
            {
                return true;
            }
            return false;
        }
    }

    public class SelRegistroListaFixa<T> : SelRegistro
    {
        #region Propriedades
        /// <summary>
        /// Hides the base DataTable FTClientDataSet; code holding a SelRegistro reference still
        /// sees the base property.
        /// </summary>
        public List<T> FTClientDataSet { get; set; }
        #endregion

        public SelRegistroListaFixa()
        {
            fCommandText = "";
            fCaption = "Selecione um Registro";
            fMultiplaEscolha = true;
            fChaveTipoString = false;
            fSeparadorCampo = ";";
            fSeparadorRegistro = ",";
            fFuncaoPermissao = 0;
            fUsuario = 0;
            fIndice = 0;

        }

        /// <summary>
        /// Copies dados into this instance's list, then returns a new instance that shares that
        /// same list and takes its settings from config. LarguraColunas, TiposColunas, fUsuario,
        /// fFuncaoPermissao and Parameters are not copied, and the result is only in the returned
        /// object.
        /// </summary>
        public SelRegistroListaFixa<T> SelRegistroDadosMocados(List<T> dados, List<string> listaAtributos, SelRegistroListaFixa<T> config)
        {
            FTClientDataSet = new List<T>();
            foreach (var item in dados)
            {
                FTClientDataSet.Add(item);
            }
            SelRegistroListaFixa<T> telaSelRegistro = new SelRegistroListaFixa<T>()
            {
                FTClientDataSet = FTClientDataSet,
                fChaveTipoString = config.fChaveTipoString,
                fCampoChave = config.fCampoChave,
                fCampoDescricao = config.fCampoDescricao,
                fCampoMarca = config.fCampoMarca,
                fCampoEmail = config.fCampoEmail,
                fCampoCpf = config.fCampoCpf,
                fSeparadorCampo = config.fSeparadorCampo,
                fCaption = config.fCaption,
                fSeparadorRegistro = config.fSeparadorRegistro,
                fCommandText = config.fCommandText,
                Colunas = config.Colunas,
                fIndice = config.fIndice,
                fMultiplaEscolha = config.fMultiplaEscolha,
                fSelecionados = config.fSelecionados


            };

            telaSelRegistro.FListaColunas = new DataTable();
            telaSelRegistro.FListaColunas.Columns.Add("titulo");
            telaSelRegistro.FListaColunas.Columns.Add("bind");

            // Colunas from config and listaAtributos are paired by index, e.g. {"Código",
            // "Descrição"} with {"codigo", "descricao"}, so lists of different lengths are
            // rejected before any row is added.
            if (telaSelRegistro.Colunas.Length != listaAtributos.Count)
                throw new MelveLin.ExceptionManager.BeltaroException("Listas de atributos com tamanhos diferentes");
            for (var i = 0; i < telaSelRegistro.Colunas.Length; i++)
            {

                DataRow row = telaSelRegistro.FListaColunas.NewRow();
                row[0] = telaSelRegistro.Colunas[i];
                // The bind name is used exactly as given, without the lowercasing that GetTable
                // applies.
                row[1] = listaAtributos[i];
                telaSelRegistro.FListaColunas.Rows.Add(row);
            }

            return telaSelRegistro;
        }

    }

    public class SelRegistroListaFixaFilterRequestModel
    {
        /// <summary>
        /// With ListaPaginacao.PaginarLista, null properties of a filter object are ignored, so a
        /// null codigo leaves only descricao applied.
        /// </summary>
        public int? codigo { get; set; }
        public string descricao { get; set; }
    }
    public class SelRegistroListaFixaModel
    {
        public SelRegistroListaFixaModel()
        {
            
        }
        public SelRegistroListaFixaModel(int codigo, string descricao)
        {
            this.codigo = codigo;
            this.descricao = descricao;
        }

        public int codigo { get; set; }
        public string descricao { get; set; }
    }
    
    public class SelRegistroListaFixaStringCodigoModel
    {
        public string codigo { get; set; }
        public string descricao { get; set; }
    }


    public class SelRegistroPergunta : SelRegistro
    {
        #region Propriedades
        public List<PerguntasSelRegistro> FTClientDataSet { get; set; }
        #endregion

        public SelRegistroPergunta()
        {
            fCommandText = "";
            fCaption = "Selecione um Registro";
            fMultiplaEscolha = true;
            fChaveTipoString = false;
            fSeparadorCampo = ";";
            fSeparadorRegistro = ",";
            fFuncaoPermissao = 0;
            fUsuario = 0;
            fIndice = 0;

        }

       

        /// <summary>
        /// Follows the same pattern as SelRegistroListaFixa&lt;T&gt;.SelRegistroDadosMocados, but
        /// copies no fCampoDescricao, fCampoMarca, fCampoEmail or fCampoCpf and derives bind names
        /// from the titles.
        /// </summary>
        public SelRegistroPergunta SelRegistroDadosMocados(List<PerguntasSelRegistro> dados, SelRegistroPergunta config)
        {
            FTClientDataSet = new List<PerguntasSelRegistro>();
            foreach (var item in dados)
            {
                FTClientDataSet.Add(item);
            }
            SelRegistroPergunta telaSelRegistroPergunta = new SelRegistroPergunta()
            {
                FTClientDataSet = FTClientDataSet,
                fChaveTipoString = config.fChaveTipoString,
                fCampoChave = config.fCampoChave,
                fSeparadorCampo = config.fSeparadorCampo,
                fCaption = config.fCaption,
                fSeparadorRegistro = config.fSeparadorRegistro,
                fCommandText = config.fCommandText,
                Colunas = config.Colunas,
                fIndice = config.fIndice,
                fMultiplaEscolha = config.fMultiplaEscolha,
                fSelecionados = config.fSelecionados


            };

            telaSelRegistroPergunta.FListaColunas = new DataTable();
            telaSelRegistroPergunta.FListaColunas.Columns.Add("titulo");
            telaSelRegistroPergunta.FListaColunas.Columns.Add("bind");

            foreach (var column in telaSelRegistroPergunta.Colunas)
            {
                DataRow row = telaSelRegistroPergunta.FListaColunas.NewRow();
                row[0] = column;
                // Each title, lowercased, is its bind name, so "Pergunta" and "Valor" bind to the
                // pergunta and valor properties of PerguntasSelRegistro.
                row[1] = column.ToLower();
                telaSelRegistroPergunta.FListaColunas.Rows.Add(row);
            }

            return telaSelRegistroPergunta;
        }

    }


    public class PerguntasSelRegistro
    {
        public string pergunta { get; set; }
        public string valor { get; set; }
    }
}
