/*
 * Maintains the revision cycle tables OFI_CICLO_MODELO (models) and OFI_CICLO_MODELO_ANO (year and
 * sale-date ranges linked to a periodic table), and imports models from VEI_MODELO/VEI_FAMILIA.
 * All database access goes through Conexao.GetInstance(), and results of raw queries pass through
 * the shared dataSet field, which each method overwrites. New IDs always come from a separate
 * max(ID)+1 query run just before the insert. Multi-select screens are built as SelRegistro
 * objects, and the comma- or semicolon-separated strings they return are split by the
 * EnviarSelecionados methods and handed to the duplicate or import routines. Periodic
 * recalculation is delegated to CalculaPeriodico, and its Mensagem is returned as the user-facing
 * result.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.CicloVida;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace MelveLin.Oficina.Modulo
{
    public class OfiCicloModeloModulo:BuscaSelRegistro
    {
        /// <summary>
        /// Holds the result of the most recent GetData call. Every method that reads from it
        /// reassigns it first, so no value carries over between calls.
        /// </summary>
        private DataSet dataSet { get; set; }
        public OfiCicloModeloModel[] ObterListaModelos()
        {
            // Returns all models ordered by MARCA then MODELO. The aliases map the columns onto
            // OfiCicloModeloModel properties.
            string commandSql = @"select   ID as Id,
                                    MARCA as Marca,
                                    MODELO as Modelo,
                                    DESCRICAO as Descricao,
                                    DES_FAMILIA as DesFamilia
                                    from OFI_CICLO_MODELO order by MARCA, MODELO" ;

            return Conexao.GetInstance().ObterLista<OfiCicloModeloModel>(commandSql).ToArray();
        }
        public void PostListaModelos(OfiCicloModeloModel modelos)
        {
            // coalesce turns an empty table into 0, so the first ID is 1. If the largest ID is 7,
            // the new one is 8. The ID is written back into the caller's object before the insert.
            string commandSql = @"select coalesce(max(ID),0) + 1 ID from OFI_CICLO_MODELO";
            dataSet = Conexao.GetInstance().GetData(commandSql, null);
            modelos.Id = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

            commandSql = @"insert into OFI_CICLO_MODELO (ID, MARCA, MODELO, DESCRICAO, DES_FAMILIA) values
                                                        (:Id, :Marca, :Modelo, :Descricao, :DesFamilia)" ;

           Conexao.GetInstance().Execute<OfiCicloModeloModel>(commandSql, modelos);
        }
        public void PutListaModelos(OfiCicloModeloModel modelos)
        {
            // Only ID is concatenated into the text. The other columns bind from the model's
            // properties.
            string commandSql = @"update OFI_CICLO_MODELO set  MARCA = :Marca,
                                                        MODELO = :Modelo,
                                                        DESCRICAO = :Descricao,
                                                        DES_FAMILIA = :DesFamilia where ID = " + modelos.Id;

           Conexao.GetInstance().Execute<OfiCicloModeloModel>(commandSql, modelos);
        }
        public void DeleteModelo(int id)
        {
            // Deletes only the model row. This statement does not touch any OFI_CICLO_MODELO_ANO
            // row.
            string commandSql = @"delete from OFI_CICLO_MODELO where ID = " + id;
            Conexao.GetInstance().ManipulasiData(commandSql);
        }

        public OfiCicloModeloAnoModel[] ObterListaTabela(int idModelo)
        {
            // Lists the year and sale-date ranges of one model. The DTA_VENDA_* columns map onto
            // the DtaVendida* properties.
            string commandSql = @"select   ID as Id,
                                    ID_CICLO_MODELO as IdCicloModelo,
                                    ANO_INI as AnoIni,
                                    ANO_FIM as AnoFim,
                                    ID_PERIODICO as IdPeriodico,
                                    DTA_VENDA_INI as DtaVendidaIni,
                                    DTA_VENDA_FIM as DtaVendidaFim
                                    from OFI_CICLO_MODELO_ANO where ID_CICLO_MODELO = " + idModelo;

            return Conexao.GetInstance().ObterLista<OfiCicloModeloAnoModel>(commandSql).ToArray();
        }

        /// <summary>
        /// Returns an empty string on success and a message otherwise. The overlap check runs
        /// before the periodic-table check, so an overlapping range reports the overlap message
        /// even when IdPeriodico is also invalid.
        /// </summary>
        public string AdicionarModeloAno(OfiCicloModeloAnoModel modeloAno)
        {
            if (VerificaModeloAno(modeloAno))
            {
                return "Já existe uma <Tabela de Revisões> cadastrada para o período informado. Não é permitido cadastrar mais de uma tabela para o mesmo período.";
            }

            if (VerificaIdPeriodico(modeloAno.IdPeriodico))
            {
                // The new ID is computed only after both checks pass, using the same max+1 rule as
                // model inserts.
                string commandSql = @"select coalesce(max(ID),0) + 1 ID from OFI_CICLO_MODELO_ANO";
                dataSet = Conexao.GetInstance().GetData(commandSql, null);
                modeloAno.Id = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

                commandSql = @"insert into OFI_CICLO_MODELO_ANO     (ID, ID_CICLO_MODELO, ANO_INI, ANO_FIM, ID_PERIODICO, DTA_VENDA_INI, DTA_VENDA_FIM) values
                                                                    (:Id, :IdCicloModelo, :AnoIni, :AnoFim, :IdPeriodico, :DtaVendidaIni, :DtaVendidaFim)";

                Conexao.GetInstance().Execute<OfiCicloModeloAnoModel>(commandSql, modeloAno);
                return "";
            }
            else
            {
                return "Código Tabela de revisões inválido!";
            }

        }

        /// <summary>
        /// Returns true when an existing range of the same model matches the new one. A row matches
        /// when AnoIni or AnoFim lies inside its year range, and DtaVendidaIni or DtaVendidaFim
        /// also lies inside its sale-date range. Example: an existing row for 2018–2020 and a new
        /// AnoIni of 2019 satisfy the year part.
        /// </summary>
        public bool VerificaModeloAno(OfiCicloModeloAnoModel modeloAno)
        {
            var SQL = "";

            // The dates are turned into SQL text by a CNPUtils helper chosen by BancoDeDados:
            // DataPDtOra when it equals "ORACLE", DataPDtSQL for any other value.
            if (Conexao.GetInstance().BancoDeDados == "ORACLE")
            {
                SQL = "select ID from OFI_CICLO_MODELO_ANO where ID_CICLO_MODELO = " + modeloAno.IdCicloModelo +
                     " and (((" + modeloAno.AnoIni + " between ANO_INI and ANO_FIM) or (" + modeloAno.AnoFim + " between ANO_INI and ANO_FIM))" +
                     " and ((" + CNPUtils.DataPDtOra(modeloAno.DtaVendidaIni) + " between DTA_VENDA_INI and DTA_VENDA_FIM) or (" + CNPUtils.DataPDtOra(modeloAno.DtaVendidaFim) + " between DTA_VENDA_INI and DTA_VENDA_FIM)))";
            }
            else
            {
                SQL = "select ID from OFI_CICLO_MODELO_ANO where ID_CICLO_MODELO = " + modeloAno.IdCicloModelo +
                     " and (((" + modeloAno.AnoIni + " between ANO_INI and ANO_FIM) or (" + modeloAno.AnoFim + " between ANO_INI and ANO_FIM))" +
                     " and ((" + CNPUtils.DataPDtSQL(modeloAno.DtaVendidaIni) + " between DTA_VENDA_INI and DTA_VENDA_FIM) or (" + CNPUtils.DataPDtSQL(modeloAno.DtaVendidaFim) + " between DTA_VENDA_INI and DTA_VENDA_FIM)))";
            }

            dataSet = Conexao.GetInstance().GetData(SQL, null);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        public void AlterarModeloAno(OfiCicloModeloAnoModel modeloAno)
        {
            // Every column binds from the model, including ID_CICLO_MODELO, so an update can move
            // a range to another model.
            string commandSql = @"update OFI_CICLO_MODELO_ANO set
                                    ID_CICLO_MODELO = :IdCicloModelo,
                                    ANO_INI = :AnoIni,
                                    ANO_FIM = :AnoFim,
                                    ID_PERIODICO = :IdPeriodico,
                                    DTA_VENDA_INI = :DtaVendidaIni,
                                    DTA_VENDA_FIM = :DtaVendidaFim
                                    where ID = :Id";

            Conexao.GetInstance().Execute<OfiCicloModeloAnoModel>(commandSql, modeloAno);
        }

        public void DeleteModeloAno(int id)
        {
            string commandSql = @"delete from OFI_CICLO_MODELO_ANO where ID = " + id;
            Conexao.GetInstance().ManipulasiData(commandSql);
        }

        /// <summary>
        /// Returns whether a model row with this ID exists.
        /// </summary>
        public bool VerificaBancoModelo(int id)
        {
            string commandSql = @"select   ID as Id,
                                    MARCA as Marca,
                                    MODELO as Modelo,
                                    DESCRICAO as Descricao,
                                    DES_FAMILIA as DesFamilia
                                    from OFI_CICLO_MODELO where ID = " + id;
            return (Conexao.GetInstance().Obter<OfiCicloModeloModel>(commandSql) != null);
        }

        /// <summary>
        /// Returns whether OFI_CICLO_TAB_PERIODICOS has a row with this ID. AdicionarModeloAno
        /// relies on it to reject an unknown IdPeriodico.
        /// </summary>
        public bool VerificaIdPeriodico(int id)
        {
            string commandSql = @"select   ID as Id,
                                    DESCRICAO as Descricao,
                                    REVISAO_RESETA_DATA as RevisaoResetaData
                                    from OFI_CICLO_TAB_PERIODICOS where ID = " + id;

            return (Conexao.GetInstance().Obter<OfiRevisaoServicoModel>(commandSql, true) != null);
        }

        /// <summary>
        /// Returns whether a range row with this ID exists.
        /// </summary>
        public bool VerificaBancoModeloAno(int id)
        {
            string commandSql = @"select   ID as Id,
                                    ID_CICLO_MODELO as IdCicloModelo,
                                    ANO_INI as AnoIni,
                                    ANO_FIM as AnoFim,
                                    ID_PERIODICO as IdPeriodico,
                                    DTA_VENDA_INI as DtaVendidaIni,
                                    DTA_VENDA_FIM as DtaVendidaFim
                                    from OFI_CICLO_MODELO_ANO where ID = " + id;

            return (Conexao.GetInstance().Obter<OfiCicloModeloAnoModel>(commandSql) != null);
        }
        /// <summary>
        /// Runs the recalculation when Marca or Modelo differs from the empty string. Only Marca
        /// and Modelo are filled among CalculaPeriodicos' arguments, and the outcome is read back
        /// from Mensagem.
        /// </summary>
        public string PostAtualizaServicosModelo(int empresa, int revenda, OfiCicloModeloModel modelo)
        {
            if (modelo.Marca != "" || modelo.Modelo != "")
            {
                CalculaPeriodico calculaPeriodico = new CalculaPeriodico();
                calculaPeriodico.CalculaPeriodicos(empresa, revenda, "", 0, "", modelo.Marca, "", modelo.Modelo, null, false);
                return calculaPeriodico.Mensagem;
            }
            else
            {
                return "Marca ou Modelo vazios. É possível atualizar serviços somente com marca e modelo válidos!";
            }
        }

        public string DuplicarRevisoes(OfiCicloModeloModel modelo, string[] selecionados)
        {
            if (modelo.Modelo == null && modelo.Modelo == "")
            {
                return "Modelo selecionado não possui revisões cadastradas. Não é possível continuar.";
            }

            // Each selected entry is the ID of a target model. Its ranges are deleted first, then
            // the source model's ranges are read again and inserted under the target. Selecting
            // "3,5" gives models 3 and 5 copies of the source ranges.
            foreach (string campo in selecionados)
            {
                string commandSql = @"delete from OFI_CICLO_MODELO_ANO where ID_CICLO_MODELO = " + campo.ToInt();
                Conexao.GetInstance().ManipulasiData(commandSql);   

                foreach (OfiCicloModeloAnoModel Busca in ObterListaTabela(modelo.Id))
                {
                    commandSql = @"select coalesce(max(ID),0) + 1 ID from OFI_CICLO_MODELO_ANO";
                    dataSet = Conexao.GetInstance().GetData(commandSql, null);
                    // The fetched object is reused as the insert source. Only its Id is replaced,
                    // and the target model ID goes into the SQL text in place of IdCicloModelo.
                    Busca.Id = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

                    commandSql = @"insert into OFI_CICLO_MODELO_ANO     (ID, ID_CICLO_MODELO, ANO_INI, ANO_FIM, ID_PERIODICO, DTA_VENDA_INI, DTA_VENDA_FIM) values
                                                                    (:Id, " + campo.ToInt() + ", :AnoIni, :AnoFim, :IdPeriodico, :DtaVendidaIni, :DtaVendidaFim)";

                    Conexao.GetInstance().Execute<OfiCicloModeloAnoModel>(commandSql, Busca);
                }
            }

            return "Duplicação concluída com sucesso!";

        }

        /// <summary>
        /// The request is handed to DuplicarRevisoes as the source model. The comma split matches
        /// fSeparadorRegistro in SelRegistroDuplicarRevisoes. A null Selecionados returns a message
        /// and changes nothing.
        /// </summary>
        public string EnviarSelecionados(SelecionadosDuplicarRevisoesRequest request)
        {
            if (request.Selecionados != null)
            {
                string[] listaSelecionado = request.Selecionados.Split(',');
                return DuplicarRevisoes(request, listaSelecionado);
            }
            else
            {
                return "Nenhum item selecionado!";
            }
        }

        /// <summary>
        /// Configures a multi-select grid over every model except IdModelo. Each row is keyed by
        /// its integer Id, and rows selected earlier are restored from pFiltro.Selecionados.
        /// </summary>
        public static SelRegistro SelRegistroDuplicarRevisoes(OfiCicloModeloModulo pFiltro, int IdModelo)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Id";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[5] { "Marca", "Família", "Modelo", "Descrição", "Id"};
            selRegistro.fCommandText = @"select 
                                           OCM.MARCA,
                                           OCM.DES_FAMILIA,
                                           OCM.MODELO,
                                           OCM.DESCRICAO DES_MODELO,
                                           OCM.ID
                                           from OFI_CICLO_MODELO OCM
                                           where OCM.ID <> " + IdModelo + "order by OCM.MARCA, OCM.DES_FAMILIA, OCM.MODELO";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }

        /// <summary>
        /// A null selection does nothing. Otherwise each comma-separated entry is treated as a
        /// model ID to copy.
        /// </summary>
        public void EnviarSelecionadosImportar(string selec)
        {
            if (selec != null)
            {
                string[] listaSelecionado = selec.Split(',');
                ImportarModelos(listaSelecionado);
            }
        }

        /// <summary>
        /// For each ID, the matching OFI_CICLO_MODELO row is read and inserted again under a new
        /// max+1 ID, with the same MARCA, MODELO, DESCRICAO and DES_FAMILIA. An ID with no row
        /// inserts nothing.
        /// </summary>
        public void ImportarModelos(string[] selecionados)
        {
            foreach (string campo in selecionados)
            {
                
                foreach (OfiCicloModeloModel Busca in BuscaSelecionadoModeloImport(campo.ToInt()))
                {
                    string commandSql = @"select coalesce(max(ID),0) + 1 ID from OFI_CICLO_MODELO";
                    dataSet = Conexao.GetInstance().GetData(commandSql, null);
                    Busca.Id = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

                    commandSql = @"insert into OFI_CICLO_MODELO (ID, MARCA, MODELO, DESCRICAO, DES_FAMILIA) values
                                                        (:Id, :Marca, :Modelo, :Descricao, :DesFamilia)";

                    Conexao.GetInstance().Execute<OfiCicloModeloModel>(commandSql, Busca);
                }
            }
        }

        /// <summary>
        /// Returns the model with this ID as an array, which is empty when no row matches.
        /// </summary>
        public OfiCicloModeloModel[] BuscaSelecionadoModeloImport(int item)
        {
            var commandSql = @"select   ID as Id,
                                    MARCA as Marca,
                                    MODELO as Modelo,
                                    DESCRICAO as Descricao,
                                    DES_FAMILIA as DesFamilia
                                    from OFI_CICLO_MODELO where ID = " + item + " order by MARCA, MODELO";
            return Conexao.GetInstance().ObterLista<OfiCicloModeloModel>(commandSql).ToArray();
        }

        /// <summary>
        /// Lists the company's VEI_MODELO/VEI_FAMILIA models that have no OFI_CICLO_MODELO row for
        /// the same MARCA and MODELO. The key is the four columns joined by ';', and records are
        /// joined by ','. EnviarSelecionadosImportarModelo parses that layout.
        /// </summary>
        public static SelRegistro SelRegistroImportarModelo(OfiCicloModeloModulo pFiltro, int empresa)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Marca;Família;Modelo;Descrição";
            selRegistro.fSeparadorCampo = ";";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[4] { "Marca", "Família", "Modelo", "Descrição" };
            selRegistro.fCommandText = @"select FAM.MARCA, FAM.DES_FAMILIA, MO.MODELO, MO.DES_MODELO
                                          from VEI_MODELO MO, VEI_FAMILIA FAM
                                          where MO.EMPRESA = FAM.EMPRESA
                                          and MO.FAMILIA = FAM.FAMILIA
                                          and MO.EMPRESA = "+ empresa + @"and MO.MODELO not in (select OCM.MODELO
                                          from OFI_CICLO_MODELO OCM
                                          where OCM.MARCA = FAM.MARCA
                                          and OCM.MODELO = MO.MODELO)
                                          order by FAM.MARCA, FAM.DES_FAMILIA, MO.MODELO";

            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }

        /// <summary>
        /// Splits the selection into records on ',' and each record into four fields on ';'. For
        /// example, "M1;F1;X10;DESC" gives marca M1, familia F1, modelo X10 and descricao DESC. A
        /// record with fewer than four fields throws IndexOutOfRangeException. A null selection
        /// returns an empty string.
        /// </summary>
        public string EnviarSelecionadosImportarModelo(string selec)
        {
            if (selec != null)
            {
                string[] listaSelecionado = selec.Split(',');
                if (listaSelecionado.Length >= 1)
                {
                    int tam;
                    List<string> marca = new List<string> ();
                    List<string> familia = new List<string>();
                    List<string> modeloVei = new List<string>();
                    List<string> descricao = new List<string>();
                    foreach (string campo in listaSelecionado)
                    {
                        string[] arrSelecionado = campo.Split(';');
                        tam = 0;
                        marca.Add(arrSelecionado[tam]);
                        familia.Add(arrSelecionado[tam+1]);
                        modeloVei.Add(arrSelecionado[tam+2]);
                        // The description goes through Truncate(40) before it is stored in
                        // DESCRICAO.
                        descricao.Add(arrSelecionado[tam+3].Truncate(40));
                    }
                    return this.ImportarModelo(marca, familia, modeloVei, descricao);
                }
                else
                {
                    return "Nenhum item selecionado!";
                }
            }
            return "";
        }

        /// <summary>
        /// Runs the same candidate query as SelRegistroImportarModelo but maps the rows by hand.
        /// MARCA and DES_MODELO are upper-cased, and the family and model are kept as read. No rows
        /// gives an empty array.
        /// </summary>
        public ImportarModelo[] ObterListaImportarModelo(int empresa)
        {            
            string commandSql = @"select FAM.MARCA, FAM.DES_FAMILIA, MO.MODELO, MO.DES_MODELO
                                          from VEI_MODELO MO, VEI_FAMILIA FAM
                                          where MO.EMPRESA = FAM.EMPRESA
                                          and MO.FAMILIA = FAM.FAMILIA
                                          and MO.EMPRESA = " + empresa + @"and MO.MODELO not in (select OCM.MODELO
                                          from OFI_CICLO_MODELO OCM
                                          where OCM.MARCA = FAM.MARCA
                                          and OCM.MODELO = MO.MODELO)
                                          order by FAM.MARCA, FAM.DES_FAMILIA, MO.MODELO";

            dataSet = Conexao.GetInstance().GetData(commandSql, null);
            ImportarModelo[] retorno = new ImportarModelo[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                retorno[i] = new ImportarModelo
                {
                    Marca = dataSet.Tables[0].Rows[i]["MARCA"].ToString().ToUpper(),
                    DesFamilia = dataSet.Tables[0].Rows[i]["DES_FAMILIA"].ToString(),
                    Modelo = dataSet.Tables[0].Rows[i]["MODELO"].ToString(),
                    DesModelo = dataSet.Tables[0].Rows[i]["DES_MODELO"].ToString().ToUpper()
                };
            }
            return retorno;
        }
        /// <summary>
        /// The four lists are read in parallel by index, and marca.Count sets the number of rows,
        /// so each of the other lists needs at least that many items.
        /// </summary>
        public string ImportarModelo(List<string> marca, List<string> familia, List<string> modeloVei, List<string> descricao)
        {
            for (int j = 0; j < marca.Count; j++)
            {
                ImportarModelo listaImport = new ImportarModelo();
                listaImport.Marca = marca[j];
                listaImport.DesFamilia = familia[j];
                listaImport.DesModelo = descricao[j];
                listaImport.Modelo = modeloVei[j];
                // Single quotes are doubled so the values can be embedded as SQL string literals.
                string commandSql = "select * from OFI_CICLO_MODELO where MARCA = '"+ listaImport.Marca?.Replace("'", "''") + "' and MODELO = '"+ listaImport.Modelo?.Replace("'", "''") + "'";
                dataSet = Conexao.GetInstance().GetData(commandSql, null);
                if(dataSet.Tables[0].Rows.Count > 1)
                {
                    return "Já importado";
                }
                commandSql = @"select coalesce(max(ID),0) + 1 ID from OFI_CICLO_MODELO";
                dataSet = Conexao.GetInstance().GetData(commandSql, null);
                Int32 IdOfiCicloModel = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                
                // The new ID is concatenated into the text. DesModelo binds to DESCRICAO and
                // DesFamilia to DES_FAMILIA.
                string comandoSQL = "insert into OFI_CICLO_MODELO (ID, MARCA, MODELO, DESCRICAO, DES_FAMILIA) values ("+ IdOfiCicloModel + ", :Marca, :Modelo, :DesModelo, :DesFamilia)";

                Conexao.GetInstance().Execute<ImportarModelo>(comandoSQL, listaImport);
            }
            // The success text is returned once the loop has processed every entry.
            return "Importação concluída com sucesso!";
        }

        /// <summary>
        /// Marca is required. RadioTipoSelecao 0 recalculates one family and needs a Familia that
        /// is neither null nor the literal text "null". Any other value recalculates the whole
        /// brand with an empty family. The result text comes from CalculaPeriodico.Mensagem.
        /// </summary>
        public string AtualizaServicosCalculoPeriodico(int empresa, int revenda, CalculoPeriodicoAuxiliar dados)
        {
            CalculaPeriodico calculaPeriodico = new CalculaPeriodico();

            if (dados.Marca != "" && dados.Marca != null)
            {
                if (dados.RadioTipoSelecao == 0)
                {
                    if (dados.Familia == null || dados.Familia == "null")
                    {
                        return "Selecione uma familia para continuar.";
                    }

                    calculaPeriodico.CalculaPeriodicos(empresa, revenda, "", 0, "", dados.Marca, dados.Familia, "", null, false);
                }
                else
                {
                    calculaPeriodico.CalculaPeriodicos(empresa, revenda, "", 0, "", dados.Marca, "", "", null, false);
                }
                return calculaPeriodico.Mensagem;
            }
            else
            {
                return "Marca não selecionada. É possível atualizar serviços somente com marca selecionada!";
            }
        }
        /// <summary>
        /// Links revision records to contacts. It takes each CAC_CONTATO row with ORIGEM 'R' whose
        /// chassis and revision type have an OFI_FICHA_PERIODICOS row without CONTATO. It then
        /// writes that contact's Empresa, Revenda and Contato onto the records with that chassis
        /// and revision type.
        /// </summary>
        public void AtualizaContatosRevisao()
        {
            var commandSql =
                @"select EMPRESA as Empresa, REVENDA as Revenda, CONTATO as Contato, CHASSI as Chassi, TIPO_REVISAO_SERVICO as TipoRevisaoServico
                           from CAC_CONTATO where ORIGEM = 'R' and exists (select 1
                           from OFI_FICHA_PERIODICOS OFP where OFP.CHASSI = CAC_CONTATO.CHASSI
                           and OFP.TIPO_REVISAO = CAC_CONTATO.TIPO_REVISAO_SERVICO and OFP.CONTATO is null)";

            var contatos = Conexao.GetInstance().ObterLista<CacContatoAuxiliar>(commandSql);
            if (contatos.Count > 0)
            {
                foreach (var contato in contatos)
                {
                    // The update filters only by CHASSI and TIPO_REVISAO, so rows that already
                    // have a contact are overwritten too. When several contacts share a chassis
                    // and type, the one processed last stays.
                    commandSql = @"update OFI_FICHA_PERIODICOS set EMPRESA_CONTATO = :Empresa, REVENDA_CONTATO = :Revenda, CONTATO = :Contato where CHASSI = :Chassi and TIPO_REVISAO = :TipoRevisaoServico";

                    Conexao.GetInstance().Execute(commandSql, contato);
                }
            }
        }
    }
}
