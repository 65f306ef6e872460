/*
 * Builds a picker of proposal situations from a fixed list held in memory, with no database query.
 * The table has an integer id key and a text description holding six codes. The column list then
 * binds 'Código' to id and 'Descrição' to descricao. Callers choose single or multiple choice and
 * whether the key is treated as text.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class SelRegistroAgendaEntregaVeiculosSituacaoProposta
    {
        public string Selecionados { get; set; }

        /// <summary>
        /// mEscolha is nullable; GetValueOrDefault turns both null and the default false into
        /// single choice, and only true gives multiple choice.
        /// </summary>
        public static SelRegistro SelRegistroSituacaoProposta(SelRegistroAgendaEntregaVeiculosSituacaoProposta pFiltro, bool? mEscolha = false, bool pChaveTipoString = false)
        {
            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Código", //campos que determinará o filtro/chave a ser utilizado
                fChaveTipoString = pChaveTipoString,
                Colunas = new string[] { "Código", "Descrição" }, //Descrição das colunas
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = mEscolha.GetValueOrDefault(),
                fSelecionados = pFiltro.Selecionados
            };


            #region oTClientDataSet estrutura

            // The table is built by hand, so no fCommandText is set and execute() is not called.
            sel.FTClientDataSet = new DataTable("SituacaoProposta");

            DataColumn column;
            DataRow row;
            DataColumn[] PrimaryKeyColumns = new DataColumn[1];

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = "id";
            column.ReadOnly = true;
            // id is unique and also the primary key, so a second row with the same code raises a
            // ConstraintException.
            column.Unique = true;
            // Add the Column to the DataColumnCollection.
            sel.FTClientDataSet.Columns.Add(column);

            // Create second column.
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "descricao";
            column.ReadOnly = false;
            column.Unique = false;
            // Add the Column to the DataColumnCollection.
            sel.FTClientDataSet.Columns.Add(column);

            // Make the ID column the primary key column.
            PrimaryKeyColumns[0] = sel.FTClientDataSet.Columns["id"];
            sel.FTClientDataSet.PrimaryKey = PrimaryKeyColumns;

            // Instantiate the DataSet variable.
            DataSet dsReturn = new DataSet();
            // Add the table to the dataset.
            dsReturn.Tables.Add(sel.FTClientDataSet);

            //preenchendo os dados
            row = sel.FTClientDataSet.NewRow();
            // The codes are 0, 1, 2, 5, 7 and 9, skipping 3, 4, 6 and 8. An id outside these six
            // in Selecionados has no row to match.
            row["id"] = 0;
            row["descricao"] = "Aberta";
            sel.FTClientDataSet.Rows.Add(row);
            row = sel.FTClientDataSet.NewRow();
            row["id"] = 1;
            row["descricao"] = "Pendente";
            sel.FTClientDataSet.Rows.Add(row);
            row = sel.FTClientDataSet.NewRow();
            row["id"] = 2;
            row["descricao"] = "Aprovada (Ger)";
            sel.FTClientDataSet.Rows.Add(row);
            row = sel.FTClientDataSet.NewRow();
            row["id"] = 5;
            row["descricao"] = "Aprovada (Fin)";
            sel.FTClientDataSet.Rows.Add(row);
            row = sel.FTClientDataSet.NewRow();
            row["id"] = 7;
            row["descricao"] = "NF Emitida";
            sel.FTClientDataSet.Rows.Add(row);
            row = sel.FTClientDataSet.NewRow();
            row["id"] = 9;
            row["descricao"] = "Encerrada";
            sel.FTClientDataSet.Rows.Add(row);
            sel.FTClientDataSet = dsReturn.Tables[0];

            //estrutura de colunas 
            sel.FListaColunas = new DataTable();
            sel.FListaColunas.Columns.Add("titulo");
            sel.FListaColunas.Columns.Add("bind");

            // 'Código' binds to 'id' and 'Descrição' to 'descricao' purely by position, so
            // reordering the columns above would swap the bindings.
            for (int i = 0; i < sel.Colunas.Length; i++)
            {
                row = sel.FListaColunas.NewRow();
                row[0] = sel.Colunas[i];
                row[1] = sel.FTClientDataSet.Columns[i].ColumnName;
                sel.FListaColunas.Rows.Add(row);
            }

            #endregion

            return sel;
        }
    }
}
