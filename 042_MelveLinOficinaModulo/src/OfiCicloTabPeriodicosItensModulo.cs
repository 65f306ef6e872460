/*
 * Manages the rows of OFI_CICLO_TAB_PERIODICOS_ITENS, the KM-ordered revision items of one
 * periodic table: it lists them, inserts them after duplicate checks, updates and deletes them,
 * and runs queries that match those items against a vehicle found by chassis number and against
 * the services of a contact. Each row carries a maintenance group that is stored as a code (1, 2
 * or 3) but shown as a screen index. BuscaGrupoManutencao turns the index held in the
 * GrupoManutencao property into the code before a write or a filtered read, and
 * RetornaGrupoManutencao turns each code read back into the index. Both mappings depend on the
 * ApolloVW, MostrarParametrosVW and radio flags that FormShow sets on the instance from the
 * dealership's brand and brand type, so an instance on which FormShow has not run maps like a
 * non-VW dealership. The vehicle queries all join the chassis's follow-up record to its model,
 * family, cycle model and model-year range, then to the items of the matching group.
 */
using MelveLin.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.CicloVida;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Classe que possui os métodos de ações de negócio para os itens das revisões periódicas por modelo/ano.
    /// </summary>
    public class OfiCicloTabPeriodicosItensModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Company code. FormShow reads it from the instance it is given to look up the brand, and
        /// SelRegistroKit filters kits by it. The parameterless constructor leaves it 0.
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Dealership code, paired with Empresa in FormShow's brand lookup.
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Screen index of the maintenance group, not the stored code. Callers set it just before
        /// calling BuscaGrupoManutencao, which reads only this value and the two VW flags.
        /// </summary>
        public int GrupoManutencao { get; set; }
        /// <summary>
        /// FormShow sets it to true for a VW concession and to false for a RENNOTIA or FORD
        /// concession. For any other brand it keeps its earlier value, which is false on a new
        /// instance. Together with MostrarParametrosVW it selects the VW mapping in both
        /// BuscaGrupoManutencao and RetornaGrupoManutencao.
        /// </summary>
        public bool ApolloVW { get; set; }
        /// <summary>
        /// Every assignment in FormShow gives this the same value as ApolloVW, and both must be
        /// true for the VW mapping to apply.
        /// </summary>
        public bool MostrarParametrosVW { get; set; }
        /// <summary>
        /// True only after FormShow has seen a VW concession. It is returned as element 1 of
        /// FormShow's array.
        /// </summary>
        public bool RadioGrupoManutencaoVW { get; set; }
        /// <summary>
        /// True only after FormShow has seen a RENNOTIA or FORD concession. It is returned as
        /// element 0 of FormShow's array.
        /// </summary>
        public bool RadioGrupoManutencao { get; set; }
        /// <summary>
        /// Holds the result of the latest query in PostTabelaPeriodico. Each of its three queries
        /// overwrites it before it is read.
        /// </summary>
        private DataSet dataSet { get; set; }

        /// <summary>
        /// Sets the dealership whose brand FormShow will look up. RetornaGrupoManutencao builds one
        /// of these on every call for that purpose.
        /// </summary>
        public OfiCicloTabPeriodicosItensModulo(int empresa, int revenda)
        {
            Empresa = empresa;
            Revenda = revenda;
        }

        /// <summary>
        /// Leaves Empresa and Revenda at 0, so set them before this instance is passed to FormShow
        /// or SelRegistroKit.
        /// </summary>
        public OfiCicloTabPeriodicosItensModulo() { }

        /// <summary>
        /// Lists the items of one periodic table ordered by KM, with each GrupoManutencao turned
        /// from the stored code into the screen index. Concession dealerships get every group,
        /// mixed together in a single KM order.
        /// </summary>
        public OfiCicloTabPeriodicosItensModel[] GetCicloTabPeriodicosItens(int IdCicloTabPeriodico, int empresa, int revenda)
        {
            String filtroGrupoManutencao = "";
            // The brand check below reads Marca and TipoMarca from this GerRevendaModulo, while
            // RetornaGrupoManutencao looks them up again through FormShow for every row.
            var gerRevenda = new GerRevendaModulo(empresa, revenda);
            String marca = gerRevenda.Marca;
            String tipoMarca = gerRevenda.TipoMarca;

            // Only the RENNOTIA, FORD or VW brands with brand type "C" may see every group. Any other
            // dealership sees only stored group 2, which RetornaGrupoManutencao reports as 1.
            if ((marca != "RENNOTIA" || tipoMarca != "C") &&
                 (marca != "FORD" || tipoMarca != "C") &&
                 (marca != "VW" || tipoMarca != "C"))
            {
                // The leading "and" lets this text follow the ID_CICLO_TAB_PERIODICO condition
                // directly. For concessions the text stays empty and the where clause keeps only
                // that condition.
                filtroGrupoManutencao = "and GRUPO_MANUTENCAO = 2";
            }


            // IdCicloTabPeriodico is an int, so only a number is interpolated into the text. The
            // aliases are the model's property names.
            string comandoSQL = $@"select   ID as Id,
                                    ID_CICLO_TAB_PERIODICO as IdCicloTabPeriodico,
                                    KM as Km,
                                    MAODEOBRA as Maodeobra,
                                    TIPO_REVISAO_SERVICO as TipoRevisaoServico,
                                    QTD_MESES as QtdMeses,
                                    EMPRESA_KIT as EmpresaKit,
                                    KIT as Kit,
                                    GRUPO_MANUTENCAO as GrupoManutencao
                                    from OFI_CICLO_TAB_PERIODICOS_ITENS where ID_CICLO_TAB_PERIODICO = {IdCicloTabPeriodico} {filtroGrupoManutencao} ORDER BY KM";

            // ToArray gives the loop below one array whose models it changes in place before that
            // same array is returned.
            var listaRetorno = Conexao.GetInstance().ObterLista<OfiCicloTabPeriodicosItensModel>(comandoSQL, false).ToArray();


            foreach (var tabelaPeriodico in listaRetorno)
            {
                // This runs once per row, and each call builds a new module and runs FormShow with
                // its two brand lookups. The stored code is overwritten here, so the returned
                // models hold only screen indexes.
                tabelaPeriodico.GrupoManutencao = RetornaGrupoManutencao(tabelaPeriodico.GrupoManutencao, empresa, revenda);
            }

            return listaRetorno;
        }

        /// <summary>
        /// Reverses BuscaGrupoManutencao: it turns the stored code (1, 2, 3) back into the screen
        /// index. VW concession: stored 1 gives 1 and any other code gives 0. RENNOTIA or FORD
        /// concession: 1 gives 0, 2 gives 1, 3 gives 2, and anything else gives 0. Any other brand
        /// always gives 1.
        /// </summary>
        public int RetornaGrupoManutencao(int GrupoManutencao, int empresa, int revenda)
        {
            // Built only so that FormShow can read Empresa and Revenda from it; it is not used
            // after that call.
            OfiCicloTabPeriodicosItensModulo ofiCicloTabPeriodicosItensModulo = new OfiCicloTabPeriodicosItensModulo(empresa, revenda);
            // 0 = garantia, 1 = normal, 2 = padrão
            // FormShow sets ApolloVW, MostrarParametrosVW and the radio flags on this instance,
            // not on the new one passed in. The check below depends on that side effect, so
            // FormShow must run first.
            var radiosGrupoManutencao = FormShow(ofiCicloTabPeriodicosItensModulo);

            //Apollo
            if (ApolloVW == true && MostrarParametrosVW == true)
            {
                // radiosGrupoManutencao[1] is RadioGrupoManutencaoVW. It is true only for a VW concession.
                if (radiosGrupoManutencao[1])
                {
                    // Example for a VW concession: stored 1 gives index 1. Stored 2, which
                    // BuscaGrupoManutencao writes for index 0, gives index 0.
                    if (GrupoManutencao == 1)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                return 0;
            }
            else
            {
                // radiosGrupoManutencao[0] is RadioGrupoManutencao. It is true only for an RENNOTIA or FORD concession.
                if (radiosGrupoManutencao[0])
                {
                    // Example for a RENNOTIA or FORD concession: the codes 1, 2 and 3 that
                    // BuscaGrupoManutencao writes for indexes 0, 1 and 2 come back as 0, 1 and 2.
                    switch (GrupoManutencao)
                    {
                        case 1:
                            {
                                return 0;
                            }
                        case 2:
                            {
                                return 1;
                            }
                        case 3:
                            {
                                return 2;
                            }
                        default:
                            {
                                return 0;
                            }
                    }
                }
            }
            // Reached when radiosGrupoManutencao[0] is false outside the VW branch. FormShow
            // returns that for any brand outside the three concessions, and the code stored in the
            // row is then ignored.
            return 1;
        }

        /// <summary>
        /// Lists the items of one table that belong to a single maintenance group, chosen by screen
        /// index and ordered by KM. Each row's group is turned back into the index before it is
        /// returned.
        /// </summary>
        public OfiCicloTabPeriodicosItensModel[] GetCicloTabPeriodicosItensRadio(int empresa, int revenda, int IdCicloTabPeriodico, int radioGrupoManutencao)
        {
            // BuscaGrupoManutencao reads this property, so it must be set first. It also stays set
            // on the instance after this method returns.
            this.GrupoManutencao = radioGrupoManutencao;
            // Uses ApolloVW and MostrarParametrosVW as they stand before this call. FormShow runs
            // only later, inside RetornaGrupoManutencao, so it must already have run on this
            // instance for the VW mapping to apply. With both flags false, index 0 becomes code 1
            // and index 1 becomes code 2.
            var GrupoManutencaoRadio = BuscaGrupoManutencao();
            // Both the table id and the group code are concatenated into the text. The code is
            // always one of the digit strings that BuscaGrupoManutencao returns.
            string comandoSQL = $@"select   ID as Id,
                                    ID_CICLO_TAB_PERIODICO as IdCicloTabPeriodico,
                                    KM as Km,
                                    MAODEOBRA as Maodeobra,
                                    TIPO_REVISAO_SERVICO as TipoRevisaoServico,
                                    QTD_MESES as QtdMeses,
                                    EMPRESA_KIT as EmpresaKit,
                                    KIT as Kit,
                                    GRUPO_MANUTENCAO as GrupoManutencao
                                    from OFI_CICLO_TAB_PERIODICOS_ITENS where ID_CICLO_TAB_PERIODICO = " + IdCicloTabPeriodico + " and GRUPO_MANUTENCAO = " + GrupoManutencaoRadio + " ORDER BY KM";

            var listaRetorno = Conexao.GetInstance().ObterLista<OfiCicloTabPeriodicosItensModel>(comandoSQL, false).ToArray();

            foreach (var tabelaPeriodico in listaRetorno)
            {
                // This is the same per-row translation as in GetCicloTabPeriodicosItens, so the
                // caller gets back the index it asked for when both mappings ran with the same
                // flags.
                tabelaPeriodico.GrupoManutencao = RetornaGrupoManutencao(tabelaPeriodico.GrupoManutencao, empresa, revenda);
            }

            return listaRetorno;
        }
        //método para aplicar o grupo de manutenção correto, quando a marca for VW
        /*
        Apollo VW (ApolloVW = true, MostrarParametrosVW = true)
        Grupo de Manutenção:
        0 = padrão
        1 = normal
   
        Grupo de Manutenção:
        0 = garantia
        1 = normal
        2 = padrão
 */
        public String BuscaGrupoManutencao()
        {
            // Example with the VW mapping: index 0 gives "2" and index 1 gives "1", and any other
            // index falls to "2". Callers either put the string straight into SQL text or convert
            // it with Convert.ToInt16.
            if (ApolloVW == true && MostrarParametrosVW == true)
            {
                switch (GrupoManutencao)
                {
                    case 0:
                        {
                            return "2";
                        }
                    case 1:
                        {
                            return "1";
                        }
                    default:
                        {
                            return "2";
                        }
                }
            }
            else
            {
                // Example with the other mapping: indexes 0, 1 and 2 give "1", "2" and "3", and
                // anything else, such as -1, gives "2".
                switch (GrupoManutencao)
                {
                    case 0:
                        {
                            return "1";
                        }
                    case 1:
                        {
                            return "2";
                        }
                    case 2:
                        {
                            return "3";
                        }
                    default:
                        {
                            return "2";
                        }
                }
            }
        }

        /// <summary>
        /// Looks up the brand and brand type of filtro's company and dealership, sets this
        /// instance's VW and radio flags from them, and returns [RadioGrupoManutencao,
        /// RadioGrupoManutencaoVW]. The flags are set on this instance even when filtro is another
        /// object, which is how RetornaGrupoManutencao uses it.
        /// </summary>
        public bool[] FormShow(OfiCicloTabPeriodicosItensModulo filtro)
        {
            // Brand and brand type are read in two separate GerRevendaModulo.BuscaGerRevenda
            // lookups, one per column.
            string Marca = GerRevendaModulo.BuscaGerRevenda(filtro.Empresa, filtro.Revenda, "MARCA");
            string TipoMarca = GerRevendaModulo.BuscaGerRevenda(filtro.Empresa, filtro.Revenda, "TIPO_MARCA");
            // Both elements default to false, and each branch below copies the radio flags into
            // them.
            var radiosGrupoManutencao = new bool[2];

            /*
             Apollo VW (ApolloVW = true, MostrarParametrosVW = true)
             Grupo de Manutenção:
                0 = padrão
                1 = normal
             
             OUTRAS MARCAS
             Grupo de Manutenção:
                0 = garantia
                1 = normal
                2 = padrão    */

            if ((Marca == "RENNOTIA" && TipoMarca == "C") ||
                (Marca == "FORD" && TipoMarca == "C") ||
                (Marca == "VW" && TipoMarca == "C"))
            {
                // For a VW concession both VW flags are turned on, so BuscaGrupoManutencao and
                // RetornaGrupoManutencao use the two-value mapping, 0 = padrão and 1 = normal.
                if (Marca == "VW" || Marca == "VOLKSWAGEM" || Marca == "VALVIVIA")
                {
                    ApolloVW = true;
                    MostrarParametrosVW = true;
                    RadioGrupoManutencaoVW = true;
                    RadioGrupoManutencao = false;
                }
                else
                {
                    // For a RENNOTIA or FORD concession the three-value mapping applies, with
                    // garantia as index 0.
                    ApolloVW = false;
                    MostrarParametrosVW = false;
                    RadioGrupoManutencao = true;
                    RadioGrupoManutencaoVW = false;
                }

                radiosGrupoManutencao[0] = RadioGrupoManutencao;
                radiosGrupoManutencao[1] = RadioGrupoManutencaoVW;

                return radiosGrupoManutencao;
            }
            else
            {
                // For any other brand or brand type both array elements come back false.
                RadioGrupoManutencao = false;
                RadioGrupoManutencaoVW = false;

                radiosGrupoManutencao[0] = RadioGrupoManutencao;
                radiosGrupoManutencao[1] = RadioGrupoManutencaoVW;

                return radiosGrupoManutencao;
            }
        }

        /// <summary>
        /// Inserts one item after two checks and returns an empty string on success, or a message
        /// saying why nothing was written. A Kit of 0 is stored as null. GrupoManutencao arrives as
        /// a screen index and is replaced by the stored code, using this instance's current flags.
        /// </summary>
        public string PostTabelaPeriodico(OfiCicloTabPeriodicosItensModel tableRevisao)
        {
            if (tableRevisao.Kit == 0)
            {
                tableRevisao.Kit = null;
            }
            // The model's index goes through the GrupoManutencao property because
            // BuscaGrupoManutencao takes no argument. From here on the model holds the code, which
            // both checks and the insert use.
            this.GrupoManutencao = tableRevisao.GrupoManutencao;
            // BuscaGrupoManutencao returns only "1", "2" or "3", so this parse cannot fail.
            tableRevisao.GrupoManutencao = Convert.ToInt16(BuscaGrupoManutencao());

            var mensagem = "";
            //Gera o próximo ID da tabela (max + 1, ou 1 quando a tabela está vazia)
            string comandoSQL = "select coalesce(max(ID),0) + 1 ID from OFI_CICLO_TAB_PERIODICOS_ITENS";
            // Example: with ids 1 to 7 in the table the new id is 8. On an empty table coalesce
            // turns the null max into 0, which gives 1.
            dataSet = Conexao.GetInstance().GetData(comandoSQL, null, false);
            // The single row and column of the max query become the new item's id.
            tableRevisao.Id = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);


            //Select para a verificação se já existe revisão relacionada a quilometragem/modelo/ano
            String whereKm = "select ID_CICLO_TAB_PERIODICO from OFI_CICLO_TAB_PERIODICOS_ITENS where ID_CICLO_TAB_PERIODICO = " + tableRevisao.IdCicloTabPeriodico + " and KM = " + tableRevisao.Km + " and GRUPO_MANUTENCAO = " + tableRevisao.GrupoManutencao;
            // While the stored ids are non-negative, max + 1 is at least 1, so this clause is
            // always added and leaves out the id about to be inserted.
            if (tableRevisao.Id >= 0)
                whereKm = whereKm + " and ID <> " + tableRevisao.Id;
            // Matches any row of the same table and group at the same KM; only whether a row
            // exists matters.
            dataSet = Conexao.GetInstance().GetData(whereKm, null, false);
            var retornoWhereKm = "";

            // Concatenates every column of every returned row, so the string is empty when no row
            // came back. Example: two matches in table 10 give "1010".
            foreach (DataTable tabela in dataSet.Tables)
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    foreach (DataColumn coluna in tabela.Columns)
                    {
                        retornoWhereKm = retornoWhereKm + linha[coluna];
                    }
                }
            }

            // Select para verificação se a revisao que estão inserindo, também existe em outra quilometragem/modelo/ano
            comandoSQL = "select ID_CICLO_TAB_PERIODICO from OFI_CICLO_TAB_PERIODICOS_ITENS where ID_CICLO_TAB_PERIODICO = " + tableRevisao.IdCicloTabPeriodico + "" +
                "   and TIPO_REVISAO_SERVICO = " + tableRevisao.TipoRevisaoServico + "" +
                "   and GRUPO_MANUTENCAO = " + tableRevisao.GrupoManutencao + "";


            // Matches any row of the same table and group that already uses this revision type, at
            // any KM.
            dataSet = Conexao.GetInstance().GetData(comandoSQL, null, false);
            var retornoWhereRevisao = "";

            foreach (DataTable tabela in dataSet.Tables)
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    foreach (DataColumn coluna in tabela.Columns)
                    {
                        retornoWhereRevisao = retornoWhereRevisao + linha[coluna];
                    }
                }
            }

            // The KM clash is reported first, even when the revision type clashes too. Example:
            // table 10 holds KM 10000 with type 3. Posting KM 10000 with type 5 gets this message,
            // while posting KM 20000 with type 3 gets the type message below.
            if (retornoWhereKm != "")
            {
                mensagem = "Já existe revisão cadastrada para esta quilometragem. Não é permitido cadastrar mais de uma revisão para a mesma quilometragem.";
                return mensagem;
            }
            else if (retornoWhereRevisao == "" && retornoWhereKm == "")
            {
                // The named parameters take tableRevisao's values, so the new Id, the null Kit and
                // the converted group code set above are what gets written.
                comandoSQL = @"insert into OFI_CICLO_TAB_PERIODICOS_ITENS
                           (ID, ID_CICLO_TAB_PERIODICO, KM, MAODEOBRA, TIPO_REVISAO_SERVICO, QTD_MESES, EMPRESA_KIT, KIT, GRUPO_MANUTENCAO) values 
                           (:Id, :IdCicloTabPeriodico, :Km, :Maodeobra, :TipoRevisaoServico, :QtdMeses, :EmpresaKit, :Kit, :GrupoManutencao)";
                Conexao.GetInstance().Execute(comandoSQL, tableRevisao);
            }
            else
            {
                // Reached only when the KM check passed but another row of the same table and
                // group already uses this revision type.
                mensagem = "O tipo de revisão " + tableRevisao.TipoRevisaoServico + " já é utilizado em outra quilometragem. Não é permitido reutilizar o tipo, dentro de uma mesma tabela";
                return mensagem;
            }

            // Still empty here, and that empty string is the success result.
            return mensagem;
        }


        /// <summary>
        /// Updates one item, matched by both ID and ID_CICLO_TAB_PERIODICO, after turning its
        /// GrupoManutencao index into the stored code with this instance's current flags. It runs
        /// none of the KM or revision-type checks that PostTabelaPeriodico makes, and a Kit of 0 is
        /// written as given.
        /// </summary>
        public void PutTabPeriodico(OfiCicloTabPeriodicosItensModel tabPeriodico)
        {
            this.GrupoManutencao = tabPeriodico.GrupoManutencao;
            tabPeriodico.GrupoManutencao = Convert.ToInt16(BuscaGrupoManutencao());
            // The group code is concatenated as a number, while every other value is a named
            // parameter taken from tabPeriodico. EMPRESA_KIT is not in the set list, so it keeps
            // its stored value.
            string comandoSql = "update OFI_CICLO_TAB_PERIODICOS_ITENS set KM = :Km," +
                                                                     "QTD_MESES = :QtdMeses," +
                                                                     "MAODEOBRA = :Maodeobra," +
                                                                     "TIPO_REVISAO_SERVICO = :TipoRevisaoServico," +
                                                                     "GRUPO_MANUTENCAO = " + tabPeriodico.GrupoManutencao + "," +
                                                                     "KIT = :Kit where ID = :Id and ID_CICLO_TAB_PERIODICO = :IdCicloTabPeriodico";

            // If no row matches both ID and table id, the update changes nothing.
            Conexao.GetInstance().Execute(comandoSql, tabPeriodico);
        }

        /// <summary>
        /// Builds, without running it, a single-choice lookup of the active kits of type 'R' for
        /// pFiltro's company. It is keyed on the numeric Kit column and preselected from
        /// pFiltro.Selecionados. Rows whose KIT_ATIVO is null count as active through the coalesce.
        /// </summary>
        public static SelRegistro SelRegistroKit(OfiCicloTabPeriodicosItensModulo pFiltro)
        {
            SelRegistro oSelRegistro = new SelRegistro();

            oSelRegistro.fChaveTipoString = false;
            oSelRegistro.fCampoChave = "Kit";
            oSelRegistro.fSeparadorCampo = ".";
            oSelRegistro.fSeparadorRegistro = ",";
            oSelRegistro.Colunas = new String[]
            {
                "Kit",
                "Descrição"
            };
            // Empresa is an int, so only a number is interpolated into the text.
            oSelRegistro.fCommandText = $"SELECT KIT, DES_KIT FROM PEC_KIT WHERE EMPRESA = {pFiltro.Empresa} AND TIPO = 'R' AND COALESCE(KIT_ATIVO,'S') = 'S' ORDER BY KIT";
            oSelRegistro.fIndice = 0;
            oSelRegistro.fMultiplaEscolha = false;
            oSelRegistro.fSelecionados = pFiltro.Selecionados;

            return oSelRegistro;
        }

        /// <summary>
        /// Deletes the single row with this ID; an id with no row deletes nothing.
        /// </summary>
        public void DeleteTabPeriodico(int id)
        {
            string comandoSql = $"delete from OFI_CICLO_TAB_PERIODICOS_ITENS where ID = {id}";

            Conexao.GetInstance().ManipulasiData(comandoSql);
        }

        /// <summary>
        /// Returns true when a row with this ID exists. Every column is selected, but only whether
        /// a model comes back is used.
        /// </summary>
        public bool VerificaBanco(int idTabelaPeriodico)
        {
            string comandoSQL = "select   ID as Id," +
                                "            ID_CICLO_TAB_PERIODICO as IdCicloTabPeriodico," +
                                "            KM as Km," +
                                "            MAODEOBRA as Maodeobra," +
                                "            TIPO_REVISAO_SERVICO as TipoRevisaoServico," +
                                "            QTD_MESES as QtdMeses," +
                                "            EMPRESA_KIT as EmpresaKit," +
                                "            KIT as Kit," +
                                "            GRUPO_MANUTENCAO as GrupoManutencao" +
                                "            from OFI_CICLO_TAB_PERIODICOS_ITENS where ID = " + idTabelaPeriodico;

            return Conexao.GetInstance().Obter<OfiCicloTabPeriodicosItensModel>(comandoSQL, false) != null;
        }

        /// <summary>
        /// Regravar os planos de serviços baseado nos serviços já realizados na OS.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="id">Id Tabela periódica.</param>
        /// <returns>string</returns>
        public string PostRegravarServicosRealizados(int empresa, int revenda, int? id)
        {
            CalculaPeriodico cicloVida = new CalculaPeriodico();

            // Same call as in PostAtualizaServicos except for the final true. Empty strings and 0
            // are passed for the other filters, and id may be null.
            cicloVida.CalculaPeriodicos(empresa, revenda, "", 0, "", "", "", "", id, true);
            // Whatever CalculaPeriodicos left in Mensagem is the method's result.
            return cicloVida.Mensagem;
        }

        /// <summary>
        /// Atualizar os planos de serviços.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="id">Id Tabela periódica.</param>
        /// <returns>string</returns>
        public string PostAtualizaServicos(int empresa, int revenda, int? id)
        {
            CalculaPeriodico cicloVida = new CalculaPeriodico();

            // Differs from PostRegravarServicosRealizados only in passing false as the last
            // argument.
            cicloVida.CalculaPeriodicos(empresa, revenda, "", 0, "", "", "", "", id, false);
            return cicloVida.Mensagem;
        }

        /// <summary>
        /// Builds and runs a single-choice lookup, ordered by KM, of the revision types still open
        /// for the vehicle with this chassis number. It takes the items of the periodic table for
        /// the vehicle's model, model year and sale date in its maintenance group. It leaves out
        /// types recorded on a contact of the same chassis that has an order service in situation
        /// 'N' whose labour code matches the item's.
        /// </summary>
        public SelRegistro SelRegistroTipoRevisao(String Chassi)
        {
            // Fallback bounds: when the cycle's sale-date start or end is null, the coalesce below
            // uses these dates, so the range stays open on that side.
            DateTime dtaVendaIni = new DateTime(1900, 01, 01);
            DateTime dtaVendaFim = new DateTime(2999, 12, 31);

            SelRegistro oSelRegistro = new SelRegistro();

            oSelRegistro.fChaveTipoString = false;
            oSelRegistro.fCampoChave = "Tipo Revisão";
            oSelRegistro.fSeparadorCampo = ".";
            oSelRegistro.fSeparadorRegistro = ",";
            // The vehicle's first sale date is used when present, otherwise its sale date, and
            // vehicles with neither are left out. A vehicle with no group matches items stored
            // with group 2, the same group GetCicloTabPeriodicosItens limits other brands to.
            // Single quotes in Chassi are doubled before it goes into the text.
            oSelRegistro.fCommandText = $@"select X.DES_REVISAO_SERVICO,
                                         ITENS.KM,
                                         ITENS.QTD_MESES,
                                         ITENS.TIPO_REVISAO_SERVICO
                                    from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS,
                                         OFI_FICHA_SEGUIMENTO FICHA,
                                         VEI_MODELO MO,
                                         VEI_FAMILIA FAM,
                                         OFI_CICLO_MODELO OCM,
                                         OFI_CICLO_MODELO_ANO OCMA,
                                         OFI_REVISAO_SERVICO X
                                   where FICHA.EMPRESA = MO.EMPRESA
                                     and FICHA.MODELO = MO.MODELO
                                     and MO.EMPRESA = FAM.EMPRESA
                                     and MO.FAMILIA = FAM.FAMILIA
                                     and OCM.MARCA = FAM.MARCA
                                     and OCM.MODELO = MO.MODELO
                                     and OCMA.ID_CICLO_MODELO = OCM.ID
                                     and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO
                                     and X.TIPO_REVISAO_SERVICO = ITENS.TIPO_REVISAO_SERVICO
                                     and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)
                                     and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM
                                     and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA)
                                     between coalesce(OCMA.DTA_VENDA_INI, {CNPUtils.DataPSql(dtaVendaIni, Conexao.BancoDados())} )
                                         and coalesce(OCMA.DTA_VENDA_FIM, {CNPUtils.DataPSql(dtaVendaFim, Conexao.BancoDados())} ) 
                                     and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))
                                     and ITENS.TIPO_REVISAO_SERVICO not in (select ORS.TIPO_REVISAO_SERVICO
                                                                              from OFI_SERVICO_OS OFO,
                                                                                   OFI_SERVICO OSS,
                                                                                   CAC_CONTATO CC,
                                                                                   OFI_REVISAO_SERVICO ORS
                                                                             where OFO.EMPRESA = CC.EMPRESA
                                                                               and OFO.REVENDA = CC.REVENDA
                                                                               and OFO.CONTATO = CC.CONTATO
                                                                               and CC.CHASSI = FICHA.CHASSI
                                                                               and ORS.TIPO_REVISAO_SERVICO = CC.TIPO_REVISAO_SERVICO
                                                                               and OFO.EMPRESA = OSS.EMPRESA
                                                                               and OFO.SERVICO = OSS.SERVICO
                                                                               and OSS.MAODEOBRA = ITENS.MAODEOBRA
                                                                               and OFO.SITUACAO = 'N'
                                                                           )
                                     and FICHA.CHASSI = '{Chassi?.Replace("'", "''")}'
                                   order by ITENS.KM ";
            // The captions follow the select order: description, KM, months and revision type.
            oSelRegistro.fCampoDescricao = "Descrição";
            oSelRegistro.Colunas = new String[]
            {
                "Descrição",
                "Km",
                "Qtd. Meses",
                "Tipo Revisão"
            };

            oSelRegistro.fIndice = 0;
            oSelRegistro.fMultiplaEscolha = false;
            oSelRegistro.fSelecionados = null;

            var oSelSel = oSelRegistro;
            // Unlike SelRegistroKit, the lookup runs here. oSelSel is the same object, so the
            // caller receives the executed registry.
            oSelSel.execute();

            return oSelSel;
        }

        /// <summary>
        /// Counts the items of the vehicle's periodic table, matched as in SelRegistroTipoRevisao,
        /// whose labour code is among the services requested on this contact. A result of 0 means
        /// that none of the requested services matches an item of that table.
        /// </summary>
        public int RetornaQtdServicoRevisaoOS(int empresa, int revenda, long contato, String chassi)
        {
            DateTime dtaVendaIni = new DateTime(1900, 01, 01);
            DateTime dtaVendaFim = new DateTime(2999, 12, 31);

            // Every value is a named parameter from the anonymous object, so chassi needs no quote
            // handling here.
            return DbContext.ObterScalar<int>(@" select count(*) QTD
                    from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                         OFI_FICHA_SEGUIMENTO           FICHA, 
                         VEI_MODELO                     MO, 
                         VEI_FAMILIA                    FAM, 
                         OFI_CICLO_MODELO               OCM, 
                         OFI_CICLO_MODELO_ANO           OCMA 
                   where FICHA.EMPRESA = MO.EMPRESA 
                     and FICHA.MODELO = MO.MODELO 
                     and MO.EMPRESA = FAM.EMPRESA 
                     and MO.FAMILIA = FAM.FAMILIA 
                     and OCM.MARCA = FAM.MARCA 
                     and OCM.MODELO = MO.MODELO 
                     and OCMA.ID_CICLO_MODELO = OCM.ID 
                     and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO 
                     and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                     and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
                     and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                         between coalesce(OCMA.DTA_VENDA_INI, :dtaVendaIni  )
                             and coalesce(OCMA.DTA_VENDA_FIM, :dtaVendaFim ) 
                     and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or 
                         (FICHA.DTA_VENDA is not null)) 
                     and ITENS.MAODEOBRA in 
                         (select OSS.MAODEOBRA 
                            from OFI_SERVICO_SOLICITADO SOL, OFI_SERVICO OSS 
                           where SOL.EMPRESA = :empresa
                             and SOL.REVENDA = :revenda
                             and SOL.CONTATO = :contato
                             and SOL.EMPRESA = OSS.EMPRESA 
                             and SOL.SERVICO = OSS.SERVICO 
                             and OSS.MAODEOBRA = ITENS.MAODEOBRA) 
                     and FICHA.CHASSI = :chassi ",
                     new
                     {
                         empresa,
                         revenda,
                         contato,
                         chassi,
                         dtaVendaIni,
                         dtaVendaFim,
                     });
        }

        /// <summary>
        /// Returns the labour, kit, revision description and service type of the item with the
        /// given revision type in the vehicle's periodic table. It uses the same vehicle matching
        /// as SelRegistroTipoRevisao, without that method's exclusion of types already done.
        /// </summary>
        public RetornaInfoTipoRevisaoResult RetornaInfoTipoRevisao(long tipoRevisao, String chassi)
        {
            // Same open-range fallback dates as the other queries, here marked as UTC.
            DateTime dtaVendaIni = new DateTime(1900, 01, 01, 0, 0, 0, DateTimeKind.Utc);
            DateTime dtaVendaFim = new DateTime(2999, 12, 31, 0, 0, 0, DateTimeKind.Utc);

            return DbContext.Obter<RetornaInfoTipoRevisaoResult>(@" select ITENS.MAODEOBRA Maodeobra, 
                       ITENS.TIPO_REVISAO_SERVICO TipoRevisaoServico, 
                       ITENS.EMPRESA_KIT EmpresaKit, 
                       ITENS.KIT Kit, 
                       X.DES_REVISAO_SERVICO DesRevisaoServico, 
                       X.TIPO_SERVICO TipoServico 
                  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                       OFI_FICHA_SEGUIMENTO FICHA, 
                       VEI_MODELO MO, 
                       VEI_FAMILIA FAM, 
                       OFI_CICLO_MODELO OCM, 
                       OFI_CICLO_MODELO_ANO OCMA, 
                       OFI_REVISAO_SERVICO X 
                 where FICHA.EMPRESA = MO.EMPRESA 
                   and FICHA.MODELO = MO.MODELO 
                   and MO.EMPRESA = FAM.EMPRESA 
                   and MO.FAMILIA = FAM.FAMILIA 
                   and OCM.MARCA = FAM.MARCA 
                   and OCM.MODELO = MO.MODELO 
                   and OCMA.ID_CICLO_MODELO = OCM.ID 
                   and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO 
                   and X.TIPO_REVISAO_SERVICO = ITENS.TIPO_REVISAO_SERVICO 
                   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                   and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
                   and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                       between coalesce(OCMA.DTA_VENDA_INI, :dtaVendaIni )
                           and coalesce(OCMA.DTA_VENDA_FIM, :dtaVendaFim ) 
                   and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null)) 
                   and FICHA.CHASSI = :chassi
                   and ITENS.TIPO_REVISAO_SERVICO = :tipoRevisao ",
                     new
                     {
                         chassi,
                         tipoRevisao,
                         dtaVendaIni,
                         dtaVendaFim,
                     });
        }

        /// <summary>
        /// Counts the items of the given revision type in the vehicle's table whose labour code
        /// appears among the services in OFI_SERVICO_OS for this contact. Unlike the subquery in
        /// SelRegistroTipoRevisao, this one puts no condition on SITUACAO.
        /// </summary>
        public int VerificaMaodeobraTipoRevisao(int empresa, int revenda, long contato, string chassi, string tipoRevisaoServico)
        {
            DateTime dtaVendaIni = new DateTime(1900, 01, 01, 0, 0, 0, DateTimeKind.Utc);
            DateTime dtaVendaFim = new DateTime(2999, 12, 31, 0, 0, 0, DateTimeKind.Utc);

            return DbContext.ObterScalar<int>(@"select count(*) QTD 
                     from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS,
                          OFI_FICHA_SEGUIMENTO           FICHA, 
                          VEI_MODELO                     MO, 
                          VEI_FAMILIA                    FAM, 
                          OFI_CICLO_MODELO               OCM, 
                          OFI_CICLO_MODELO_ANO           OCMA 
                    where FICHA.EMPRESA = MO.EMPRESA 
                      and FICHA.MODELO = MO.MODELO 
                      and MO.EMPRESA = FAM.EMPRESA
                      and MO.FAMILIA = FAM.FAMILIA 
                      and OCM.MARCA = FAM.MARCA 
                      and OCM.MODELO = MO.MODELO 
                      and OCMA.ID_CICLO_MODELO = OCM.ID 
                      and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO
                      and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                      and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
                      and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                          between coalesce(OCMA.DTA_VENDA_INI, :dtaVendaIni)
                              and coalesce(OCMA.DTA_VENDA_FIM, :dtaVendaFim) 
                      and ITENS.TIPO_REVISAO_SERVICO = :tipoRevisaoServico
                      and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or 
                          (FICHA.DTA_VENDA is not null)) 
                      and ITENS.MAODEOBRA in (select OSS.MAODEOBRA 
                                                from OFI_SERVICO_OS OFO, OFI_SERVICO OSS 
                                               where OFO.EMPRESA = :empresa
                                                 and OFO.REVENDA = :revenda
                                                 and OFO.CONTATO = :contato
                                                 and OFO.EMPRESA = OSS.EMPRESA 
                                                 and OFO.SERVICO = OSS.SERVICO 
                                                 and OSS.MAODEOBRA = ITENS.MAODEOBRA) 
                      and FICHA.CHASSI = :chassi",
                     new
                     {
                         empresa,
                         revenda,
                         contato,
                         chassi,
                         tipoRevisaoServico,
                         dtaVendaIni,
                         dtaVendaFim,
                     });
        }

        /// <summary>
        /// Returns the labour code and revision type of each item in the vehicle's table whose
        /// labour code appears among the services in OFI_SERVICO_OS for this contact. The select
        /// fills only these two columns of each model.
        /// </summary>
        public List<OfiCicloTabPeriodicosItensModel> VerificaMaodeobraRelacionadaPeriodico(int empresa, int revenda, long contato, string chassi)
        {
            DateTime dtaVendaIni = new DateTime(1900, 01, 01, 0, 0, 0, DateTimeKind.Utc);
            DateTime dtaVendaFim = new DateTime(2999, 12, 31, 0, 0, 0, DateTimeKind.Utc);

            return DbContext.ObterLista<OfiCicloTabPeriodicosItensModel>(@"select ITENS.MAODEOBRA Maodeobra, 
                          ITENS.TIPO_REVISAO_SERVICO TipoRevisaoServico
                     from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                          OFI_FICHA_SEGUIMENTO           FICHA, 
                          VEI_MODELO                     MO, 
                          VEI_FAMILIA                    FAM, 
                          OFI_CICLO_MODELO               OCM, 
                          OFI_CICLO_MODELO_ANO           OCMA 
                    where FICHA.EMPRESA = MO.EMPRESA 
                      and FICHA.MODELO = MO.MODELO 
                      and MO.EMPRESA = FAM.EMPRESA 
                      and MO.FAMILIA = FAM.FAMILIA 
                      and OCM.MARCA = FAM.MARCA 
                      and OCM.MODELO = MO.MODELO 
                      and OCMA.ID_CICLO_MODELO = OCM.ID 
                      and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO 
                      and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                      and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
                      and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                          between coalesce(OCMA.DTA_VENDA_INI, :dtaVendaIni )
                              and coalesce(OCMA.DTA_VENDA_FIM, :dtaVendaFim ) 
                      and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or 
                          (FICHA.DTA_VENDA is not null)) 
                      and ITENS.MAODEOBRA in (select OSS.MAODEOBRA 
                                                from OFI_SERVICO_OS OFO, OFI_SERVICO OSS 
                                               where OFO.EMPRESA = :empresa
                                                 and OFO.REVENDA = :revenda
                                                 and OFO.CONTATO = :contato
                                                 and OFO.EMPRESA = OSS.EMPRESA 
                                                 and OFO.SERVICO = OSS.SERVICO 
                                                 and OSS.MAODEOBRA = ITENS.MAODEOBRA) 
                      and FICHA.CHASSI = :chassi ",
                     new
                     {
                         empresa,
                         revenda,
                         contato,
                         chassi,
                         dtaVendaIni,
                         dtaVendaFim,
                     });
        }
    }
}
