/*
 * Moves data between objects and System.Data tables for report rendering. ObtemDataSets exposes a
 * DataSet's tables by name, which RelatoriosModulo registers as report data sources. FillDataTable
 * replaces a table's rows with one row per list item and builds the columns by reflection when the
 * table has none. The Insere overloads add rows whose values come from
 * CNPUtilsInfra.ConverteObjeto.
 */
using MelveLin.Infra.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin.Infra.Modulos
{
    public class GerenciadorDataSet
    {
        public static Dictionary<string, object> ObtemDataSets(DataSet dataSet)
        {
            var dictionary = new Dictionary<string, object>();

            foreach (DataTable table in dataSet.Tables)
            {
                // Keys are table names, and each value is the DataTable found under that name.
                dictionary.Add(table.TableName, dataSet.Tables[table.TableName]);
            }

            return dictionary;
        }
        public static void Insere(DataTable tabela, object valores)
        {
            var novaLinha = tabela.NewRow();
            // The row goes through an object variable because the ref parameter needs one. The row
            // added afterwards is still novaLinha, so a replacement assigned to aux would not be
            // the row added.
            var aux = (object)novaLinha;
            CNPUtilsInfra.ConverteObjeto(valores, ref aux);
            tabela.Rows.Add(novaLinha);
        }
        /// <summary>
        /// GERA O DATASET PARA RELATORIO
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataSet"></param>
        /// <param name="listValues"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static DataSet FillDataTable<T>(DataSet dataSet, List<T> listValues, string tableName = null)
        {
            List<PropertyInfo> properties;
            // Uses the named table if it exists, otherwise the first table. A new DataTable is
            // created only for an empty set, and that table is added to the returned
            // DataSet.
            DataTable dataTable = dataSet.Tables.Count > 0 ? (dataSet.Tables[tableName] != null ? dataSet.Tables[tableName] : dataSet.Tables[0]) : dataSet.Tables.Add(tableName);
            bool HasColumn = dataTable.Columns.Count > 0;

            // Clear drops the existing rows but keeps the columns, so a reused table holds only
            // the new list.
            dataTable.Clear();

            listValues.ForEach(x =>
            {
                // Properties are read from each item's runtime type, but columns are built only
                // once, from the first item.
                properties = x.GetType().GetProperties().ToList();

                //Adiciona a chave
                if (!HasColumn)
                {
                    DataColumn dc;
                    properties.ForEach(y =>
                    {
                        // The column takes the property's type, with nullable types unwrapped.
                        dc = new DataColumn(y.Name, Nullable.GetUnderlyingType(y.PropertyType) ?? y.PropertyType);
                        dataTable.Columns.Add(dc);
                    });

                    HasColumn = true;
                }

                //Preenche a Chave(retirar os nulos)
                var dr = dataTable.NewRow();
                properties.ForEach(y =>
                {
                    // Null values get a placeholder by declared type: string becomes empty,
                    // DateTime? becomes DateTime.MinValue, and int? and decimal? become 0. Other
                    // types, such as bool?, keep what NewRow gave the cell, so Nome = null and Qtd
                    // = null give "" and 0.
                    if (x.GetType().GetProperty(y.Name).GetValue(x, null) == null)
                    {
                        if (x.GetType().GetProperty(y.Name).PropertyType == typeof(string))
                        {
                            dr[y.Name] = string.Empty;
                        }
                        else if (x.GetType().GetProperty(y.Name).PropertyType == typeof(DateTime?))
                        {
                            dr[y.Name] = DateTime.MinValue;
                        }
                        else if (x.GetType().GetProperty(y.Name).PropertyType == typeof(int?))
                        {
                            dr[y.Name] = 0;
                        }
                        else if (x.GetType().GetProperty(y.Name).PropertyType == typeof(decimal?))
                        {
                            dr[y.Name] = 0;
                        }
                    }
                    else
                    {
                        dr[y.Name] = x.GetType().GetProperty(y.Name).GetValue(x, null);
                    }
                });
                dataTable.Rows.Add(dr);
            });

            return dataSet;
        }

        public static void Insere(DataTable tabela, object[] valores)
        {
            // Adds one row per element in array order; an empty array adds none.
            foreach (var item in valores)
            {
                Insere(tabela, item);
            }
        }
    }
}
