/*
 * Runs a SQL query and copies a window of its rows into a new SelCombobox, first column as Value
 * and second as Label, then returns it. The instance the method is called on is left unchanged.
 */
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Utils.FENLEMEXComponentes
{
    public class Values
    {
        public string Value { get; set; }
        public string Label { get; set; }

    }
    public class SelCombobox
    {

        public int QtdRegistros { get; set; }
        public int Indice { get; set; }
        public List<Values> ListCombobox { get; set; }

        public SelCombobox()
        {
            ListCombobox = new List<Values>();
        }

        public SelCombobox Execute(int Start, int Limit, string sql)
        {

            var dataSet = Conexao.GetInstance().GetData(sql).Tables[0];

            SelCombobox vSel = new SelCombobox();

            // With no rows, QtdRegistros and Indice stay 0 and the list stays empty.
            if (dataSet.Rows.Count > 0)
            {
                vSel.QtdRegistros = dataSet.Rows.Count;

                // Limit is an exclusive end index, clamped to the row count. Start 10, Limit 20
                // and 15 rows read rows 10 to 14, and Indice ends at 15.
                if (vSel.QtdRegistros < Limit)
                    Limit = vSel.QtdRegistros;

                Values itemResult;

                int indice;
                for (indice = Start; indice < Limit; indice++)
                {
                    itemResult = new Values
                    {
                        Value = dataSet.Rows[indice][0].ToString(),
                        Label = dataSet.Rows[indice][1].ToString()
                    };

                    vSel.ListCombobox.Add(itemResult);
                }

                vSel.Indice = indice;

               
            }

           

            return vSel;
        }
    }
}
