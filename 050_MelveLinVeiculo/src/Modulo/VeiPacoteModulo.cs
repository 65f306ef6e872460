/*
 * Manages vehicle packages in VEI_PACOTE and the optional items linked to each package in
 * VEI_OPCIONAL_PACOTE, and builds SelRegistro picker components over them. Package writes read the
 * current row when there is one, run the statement, then record an audit entry through
 * FuncoesGerais.GravaLogAlteracao. The optional-item methods share the Selecionados property.
 * ReturnSelecionados and GetOpcionalSelecionados rebuild it as a comma list from the database.
 * RetornaListaAtualizada compares it with the list a request sends, inserts and deletes rows to
 * match, and returns the refreshed selection.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiPacoteModulo : BaseModulo
    {
        /// <summary>
        /// Empresa, Modelo and Pacote serve as filter values when a module instance is passed to
        /// the static SelRegistroVeiPacote overload.
        /// </summary>
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public static DataSet dataSet { get; private set; }

        /// <summary>
        /// Holds the result set of the last VerificaBanco call.
        /// </summary>
        public DataSet dataSql { get; private set; }
        public string Pacote { get; set; }
        /// <summary>
        /// Comma-separated optional codes of the current package, such as 5,12. Methods that
        /// rebuild it leave it null when the package has no optional rows.
        /// </summary>
        public string Selecionados { get; set; }

        /// <summary>
        /// Writes the audit entries after Post, Delete and Put.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();


        public VeiPacoteModulo()
        {
        }

        public VeiPacoteModulo(int empresa, string modelo, string pacote)
        {
            Empresa = empresa;
            Modelo = modelo;
            Selecionados = "";
            Pacote = pacote;
        }

        /// <summary>
        /// Lists every package of one company ordered by code. The aliases with underscores match
        /// the VeiPacoteModel property names.
        /// </summary>
        public VeiPacoteModel[] GetListaPacotes(int empresa)
        {
            string getString = @"select 
                                EMPRESA    as Empresa,
                                PACOTE     as Pacote,
                                MODELO     as Modelo,
                                DES_PACOTE as Des_Pacote,
                                VAL_PACOTE as Val_Pacote
                                from VEI_PACOTE " +
                            " where EMPRESA = " + empresa.ToString() + " order by PACOTE";

            return Conexao.GetInstance().ObterLista<VeiPacoteModel>(getString).ToArray();

        }

        public decimal ObterValPacote (int Empresa, string Pacote)
        {
            // Returns VAL_PACOTE of one package read as a decimal scalar.
            string ConsultaSql = $"select VAL_PACOTE from VEI_PACOTE where EMPRESA = {Empresa} and PACOTE = '{TextoSql(Pacote)}'";

            return Conexao.GetInstance().GetScalar<decimal>(ConsultaSql);

        }

        /// <summary>
        /// Reads the package's optional rows, filtered by company and package but not by model, and
        /// rebuilds Selecionados. It then keeps, from the model's offered optionals, only those
        /// whose code appears in the package. The result follows the package rows' order, and
        /// package codes the model doesn't offer are dropped.
        /// </summary>
        public List<VeiOpcionalModeloModel> GetOpcionalSelecionados(int empresa, string pacote, string modelo)
        {
            string getString = @"select * from VEI_OPCIONAL_PACOTE where EMPRESA = "
                        + empresa.ToString() + " and PACOTE = '" + TextoSql(pacote) + "'";

            var ret = new List<VeiOpcionalModeloModel>();

            var dataSet = Conexao.GetInstance().GetData(getString, null, false);

            var arquivo = new VeiOpcionalPacoteModel[dataSet.Tables[0].Rows.Count];
            for (var i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                // int.Parse throws if EMPRESA or OPCIONAL comes back null or non-numeric.
                arquivo[i] = new VeiOpcionalPacoteModel
                {
                    Empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString()),
                    Pacote = dataSet.Tables[0].Rows[i]["PACOTE"].ToString(),
                    Modelo = (dataSet.Tables[0].Rows[i]["MODELO"].ToString()),
                    Opcional = int.Parse(dataSet.Tables[0].Rows[i]["OPCIONAL"].ToString())
                };
            }

            // Starting from null makes the concatenation below produce a leading comma: codes 5
            // and 12 give ",5,12", which Remove(0, 1) turns into "5,12". With no rows the loop
            // never runs, Selecionados stays null and Remove is skipped.
            Selecionados = null;

            foreach (VeiOpcionalPacoteModel item in arquivo)
            {

                Selecionados = Selecionados + "," + item.Opcional.ToString();

            }

            if (Selecionados != null)
            {
                Selecionados = Selecionados.Remove(0, 1);
            }
            

            var ret3 = GetOpcional(empresa, modelo);

            // Matches package rows against the model's list by code. A code that repeats in the
            // model's list is added once per repeat.
            for (var i = 0; i < arquivo.Length; i++)
            {
                for (var j = 0; j < ret3.Length; j++)
                {
                    if (arquivo[i].Opcional == ret3[j].Opcional)
                    {
                        ret.Add(ret3[j]);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Does the same read and comma-join as the first half of GetOpcionalSelecionados, stores
        /// the list in Selecionados and returns it. The result is null when the package has no
        /// optional rows.
        /// </summary>
        public string ReturnSelecionados(int empresa, string pacote)
        {
            string getString = @"select * from VEI_OPCIONAL_PACOTE where EMPRESA = "
                                + empresa.ToString() + " and PACOTE = '" + TextoSql(pacote) + "'";

            var dataSet = Conexao.GetInstance().GetData(getString, null, false);

            var arquivo = new VeiOpcionalPacoteModel[dataSet.Tables[0].Rows.Count];
            for (var i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                arquivo[i] = new VeiOpcionalPacoteModel
                {
                    Empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString()),
                    Pacote = dataSet.Tables[0].Rows[i]["PACOTE"].ToString(),
                    Modelo = (dataSet.Tables[0].Rows[i]["MODELO"].ToString()),
                    Opcional = int.Parse(dataSet.Tables[0].Rows[i]["OPCIONAL"].ToString())
                };
            }

            Selecionados = null;

            foreach (VeiOpcionalPacoteModel item in arquivo)
            {

                Selecionados = Selecionados + "," + item.Opcional.ToString();

            }

            if (Selecionados != null)
            {
                Selecionados = Selecionados.Remove(0, 1);
            }
                
            return Selecionados;
        }

        public VeiOpcionalModeloModel[] GetOpcional(int empresa, string modelo)
        {
            // Joins each model optional with its description from vei_opcional. Results come
            // ordered by public code, then description.
            string getString = @"select m.OPCIONAL, m.OPCIONAL_PUB, o.DES_OPCIONAL from vei_opcional_modelo m, vei_opcional o where m.EMPRESA = " + empresa.ToString() + " and m.MODELO = '" + TextoSql(modelo) + "' and m.OPCIONAL = o.OPCIONAL"
                                + " order by m.OPCIONAL_PUB, o.DES_OPCIONAL, m.MODELO";

            var dataSet = Conexao.GetInstance().GetData(getString, null, false);

            var arquivo = new VeiOpcionalModeloModel[dataSet.Tables[0].Rows.Count];
            for (var i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                arquivo[i] = new VeiOpcionalModeloModel
                {
                    Opcional = int.Parse(dataSet.Tables[0].Rows[i]["OPCIONAL"].ToString()),
                    Opcional_pub = dataSet.Tables[0].Rows[i]["OPCIONAL_PUB"].ToString(),
                    Des_opcional = dataSet.Tables[0].Rows[i]["DES_OPCIONAL"].ToString()
                };
            }

            return arquivo;
        }

        /// <summary>
        /// Shared select list that Delete and Put use to fetch the row before it changes, so the
        /// audit entry holds the previous values.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select EMPRESA as Empresa,
                            PACOTE as Pacote,
                            MODELO as Modelo,
                            DES_PACOTE as Des_Pacote,
                            VAL_PACOTE as Val_Pacote
                     from VEI_PACOTE";
        }

        private static string TextoSql(string valor)
        {
            return (valor ?? string.Empty).Replace("'", "''");
        }

        



        /// <summary>
        /// Inserts, then logs with action "I" and key "empresa-pacote", passing the same object as
        /// both the old and the new state.
        /// </summary>
        public void Post(VeiPacoteModel pacote)
        {
            string getString = "insert into VEI_PACOTE (EMPRESA, PACOTE, MODELO, DES_PACOTE, VAL_PACOTE) values (:Empresa, :Pacote, :Modelo, :Des_Pacote, :Val_Pacote)";

            Conexao.GetInstance().Execute(getString, pacote);

            _funcoesGerais.GravaLogAlteracao(pacote.Empresa, 1, "I", "VEI_PACOTE", pacote.Empresa + "-" + pacote.Pacote, pacote, pacote);
        }

        public void Delete(int empresa, string pacote)
        {
            // The old row has to be read before the delete, since afterward nothing is left to
            // read for the log.
            var oldGetString = GetSelectString() + $" WHERE EMPRESA = {empresa} and PACOTE = '{TextoSql(pacote)}'";
            VeiPacoteModel oldPacote = Conexao.GetInstance().Obter<VeiPacoteModel>(oldGetString);

            string getString = "delete from VEI_PACOTE where EMPRESA = :empresa and PACOTE = :pacote";
            Conexao.GetInstance().Execute(getString, new { empresa, pacote });

            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_PACOTE", empresa + "-" + pacote, oldPacote, oldPacote);
        }

        /// <summary>
        /// Alterado_Pacote is the package code before editing, which lets the update rename PACOTE.
        /// The old row is read first by that code, while the log key uses the new code.
        /// </summary>
        public void Put(VeiPacoteRequest pacote)
        {
            var oldGetString = GetSelectString() + $" WHERE EMPRESA = {pacote.Empresa} and PACOTE = '{TextoSql(pacote.Alterado_Pacote)}'";
            VeiPacoteModel oldPacote = Conexao.GetInstance().Obter<VeiPacoteModel>(oldGetString);

            string getString = @"update VEI_PACOTE set
                           PACOTE     = :Pacote,
                           MODELO     = :Modelo,
                           DES_PACOTE = :Des_Pacote,
                           VAL_PACOTE = :Val_Pacote where EMPRESA = :Empresa and PACOTE = :Alterado_Pacote";

            Conexao.GetInstance().Execute(getString, pacote);

            // The new state for the log is built from the request values just written.
            var newPacote = new VeiPacoteModel
            {
                Empresa = pacote.Empresa,
                Pacote = pacote.Pacote,
                Modelo = pacote.Modelo,
                Des_Pacote = pacote.Des_Pacote,
                Val_Pacote = pacote.Val_Pacote
            };
            
            _funcoesGerais.GravaLogAlteracao(pacote.Empresa, 1, "A", "VEI_PACOTE", pacote.Empresa + "-" + pacote.Pacote, oldPacote, newPacote);
        }

        /// <summary>
        /// Reports whether the package code exists in any company, since the query has no EMPRESA
        /// filter. The rows read are kept in dataSql.
        /// </summary>
        public bool VerificaBanco(string pacote)
        {
            string getString = "select * from VEI_PACOTE where PACOTE = '" + TextoSql(pacote) + "'";

            dataSql = Conexao.GetInstance().GetData(getString, null, false);

            if (dataSql.Tables[0].Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Makes the package's stored optionals equal the request's comma list, then returns the
        /// refreshed selection. Example: stored "1,2" and request "2,3" insert 3 and delete 1,
        /// leaving 2 and 3.
        /// </summary>
        public List<VeiOpcionalModeloModel> RetornaListaAtualizada(VeiOpcionalSelRegistroRequest opcional)
        {
            Selecionados = ReturnSelecionados(opcional.Empresa, opcional.Pacote);

            string[] verificarSelecionados;

            // Stored codes as strings. Null means the package has no optional rows yet.
            if (Selecionados != null)
            {
                verificarSelecionados = Selecionados.Split(',');
            }
            else
            {
                verificarSelecionados = null;
            }

            // A null request list with stored rows deletes them all. An empty request string
            // matches neither inner branch, so nothing changes.
            if (opcional.Selecionados != null)
            {
                if (opcional.Selecionados != "" && verificarSelecionados != null)
                {
                    // Atualiza registros existentes com novos registros
                    var registros = opcional.Selecionados.Split(",");
                    foreach (var item in registros)
                    {
                        // FirstOrDefault gives null when the code isn't stored, which marks the
                        // code as new. Codes are compared as exact strings, so a space after a
                        // comma makes a different code.
                        if (string.IsNullOrEmpty(verificarSelecionados.FirstOrDefault(a => a == item)))
                        {
                            string dml = @"insert into VEI_OPCIONAL_PACOTE (EMPRESA, PACOTE, MODELO, OPCIONAL)
                            values (:Empresa, :Pacote, :Modelo, :Opcional)";

                            Conexao.GetInstance().Execute(dml, new { opcional.Empresa, opcional.Pacote, opcional.Modelo, Opcional = item });

                            verificarSelecionados = verificarSelecionados.Where(a => a != item).ToArray();
                        }
                    }

                    // Any stored code missing from the request is removed. The delete also matches
                    // MODELO, so it only removes rows saved under the request's model.
                    foreach (var item in verificarSelecionados)
                    {
                        if (string.IsNullOrEmpty(registros.FirstOrDefault(a => a == item)))
                        {
                            string dml = @"delete from VEI_OPCIONAL_PACOTE where EMPRESA = :Empresa and PACOTE = :Pacote and MODELO = :Modelo and OPCIONAL = :Opcional";

                            Conexao.GetInstance().Execute(dml, new { opcional.Empresa, opcional.Pacote, opcional.Modelo, Opcional = item });
                        }
                    }
                    
                }
                else if (opcional.Selecionados != "" && verificarSelecionados == null)
                {
                    // Insert dos novos registros
                    var registros = opcional.Selecionados.Split(",");
                    foreach (var item in registros)
                    {
                        string dml = @"insert into VEI_OPCIONAL_PACOTE (EMPRESA, PACOTE, MODELO, OPCIONAL)
                            values (:Empresa, :Pacote, :Modelo, :Opcional)";

                        Conexao.GetInstance().Execute(dml, new { opcional.Empresa, opcional.Pacote, opcional.Modelo, Opcional = item });
                    }
                }
            }
            else if (verificarSelecionados != null)
            {
                // Remove todos os registros
                foreach (var item in verificarSelecionados)
                {
                    string dml = @"delete from VEI_OPCIONAL_PACOTE where EMPRESA = :Empresa and PACOTE = :Pacote and MODELO = :Modelo and OPCIONAL = :Opcional";

                    Conexao.GetInstance().Execute(dml, new { opcional.Empresa, opcional.Pacote, opcional.Modelo, Opcional = item });
                }

            }
            // Re-reads from the database, which also resets Selecionados to the stored list.
            return GetOpcionalSelecionados(opcional.Empresa, opcional.Pacote, opcional.Modelo);
        }

        /// <summary>
        /// Retorna o componente de seleção de pacotes.
        /// </summary>
        public SelRegistro SelecionarVeiPacotes(VeiRequestOpcionais pFiltro, string selecionada, bool multiplaEscolha = true)
        {
            //Montagem da Query
            string command =
                        $@"   SELECT  PACOTE,
                                            DES_PACOTE
                                    FROM    VEI_PACOTE
                                    WHERE   EMPRESA = :Empresa
                                    {(!string.IsNullOrWhiteSpace(pFiltro.Modelo) ? "AND    COALESCE(MODELO, :Modelo) = :Modelo" : "")}
                                    ORDER   BY DES_PACOTE,
                                            PACOTE";

            //Montagem do Componente
            var _selRegistro = new SelRegistro
            {
                fMultiplaEscolha = multiplaEscolha,
                fCommandText = command,
                fCampoChave = "Pacote",
                Colunas = new string[] { "Pacote", "Descrição" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                fSelecionados = selecionada,
                Parameters = pFiltro
            };

            //Carrega o componente
            _selRegistro.execute();

            // execute() has loaded the component before this return. The COALESCE condition is
            // added only when a model is given. It keeps packages of that model plus packages with
            // no model, taking :Empresa and :Modelo from pFiltro through Parameters. ';' separates
            // fields and ',' separates records.
            return _selRegistro;
        }

        /// <summary>
        /// Builds, without executing it, a multi-choice picker over the optionals offered for
        /// pFiltro's model. The codes already stored for pFiltro's package come preselected. Keys
        /// are numeric, since fChaveTipoString is false.
        /// </summary>
        public static SelRegistro SelRegistroVeiPacote(VeiPacoteModulo pFiltro)
        {
            // A separate module reads the selection, so pFiltro's own Selecionados is left
            // untouched.
            var selec = new VeiPacoteModulo();
            string selecionados_real = selec.ReturnSelecionados(pFiltro.Empresa, pFiltro.Pacote);

            var selReg = new SelRegistro
            {

                fChaveTipoString = false,
                fCampoChave = "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Código", "Cód.Fábrica", "Descrição" },



                fCommandText = @"select m.OPCIONAL, m.OPCIONAL_PUB, o.DES_OPCIONAL from vei_opcional_modelo m, vei_opcional o where m.EMPRESA  = '" + pFiltro.Empresa.ToString() + "' and m.MODELO = '" + TextoSql(pFiltro.Modelo) + "' and m.OPCIONAL = o.OPCIONAL"
                                + " order by m.OPCIONAL_PUB, o.DES_OPCIONAL, m.MODELO",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = selecionados_real


            };

            return selReg;

        }

        /// <summary>
        /// Builds and loads a picker of package codes and descriptions, optionally limited to a set
        /// of companies.
        /// </summary>
        public static SelRegistro SelRegistroVeiPacote(FiltroSelRegVeiPacote pFiltro, bool multiplaEscolha = true, int index = 0)
        {
            var selReg = new SelRegistro();

            // pFiltro.Empresa is a comma list of company numbers. Each part is trimmed and parsed,
            // so "1, 2" becomes "1,2", and a non-numeric part throws FormatException before any
            // query runs. A null or empty list covers all companies, and DISTINCT merges packages
            // shared by several companies.
            string strSql = @"SELECT DISTINCT PACOTE,
                                   DES_PACOTE
                              FROM VEI_PACOTE
                             " + (string.IsNullOrEmpty(pFiltro.Empresa) ? "" : " where EMPRESA in (" + string.Join(",", pFiltro.Empresa.Split(',').Select(e => int.Parse(e.Trim()))) + ")");

            selReg.fCaption = "Seleção de Pacote/Catálogo";
            selReg.fCampoChave = "Pacote";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";
            selReg.fChaveTipoString = true;
            selReg.fCommandText = strSql;
            selReg.Colunas = new[] { "Pacote", "Descrição" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = multiplaEscolha;
            selReg.fSelecionados = pFiltro.Selecionados;

            // An index of 1 switches the key to the "Código" column and uses ", " between records.
            // Any other value keeps the Pacote key.
            if (index == 1)
            {
                // Alteração do campo chave para Código
                selReg.fCampoChave = "Código";
                selReg.Colunas = new[] { "Código", "Descrição" };
                selReg.fSeparadorRegistro = ", ";
            }

            selReg.execute();

            return selReg;
        }

        /// <summary>
        /// Returns DES_PACOTE for one package, passing company and code as bound parameters through
        /// DbContext.
        /// </summary>
        public string ObterDescricaoPacote(int empresa, string pacote)
        {
            string sqlDescricaoPacote = @"SELECT DES_PACOTE FROM VEI_PACOTE WHERE EMPRESA = :empresa and PACOTE = :pacote ";

            return DbContext.ExecuteScalar<string>(sqlDescricaoPacote, new { empresa, pacote });
        }
    }
}
