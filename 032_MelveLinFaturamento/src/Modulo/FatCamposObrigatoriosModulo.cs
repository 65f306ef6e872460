/*
 * Manages the per-table list of required fields kept in FAT_CAMPOS_OBRIGATORIOS, where OBRIGATORIO
 * is 'S' or 'N', and checks objects against it. VerificaCamposObr loads a table's required fields,
 * and ObterCamposConsistirObrigatorios narrows them to the columns a caller wants checked.
 * ValidarCamposObrigatorios matches those against an object's properties and builds a message
 * naming the missing ones. GetListaCamposObrigatoriosFatParametro and PutCamposObrigatorios read
 * and save the flags. Both use the branch's Marca from GerRevendaModulo and UtilizaWCD to keep
 * fixed lists of fields required whatever the user chooses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCamposObrigatoriosModulo : BaseModulo
    {
        /// <summary>
        /// Built with its own parameterless constructor, not the DbContext given to this module,
        /// and used only for UtilizaWCD.
        /// </summary>
        private LanreriaParametroModulo moduloLanreriaParametro = new LanreriaParametroModulo();

        /// <summary>
        /// Passes a null context; VerificaCamposObr and ValidarCamposObrigatorios go through
        /// Conexao.GetInstance() instead of DbContext.
        /// </summary>
        public FatCamposObrigatoriosModulo() : this(null)
        {
        }

        public FatCamposObrigatoriosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns only the fields flagged 'S' for the table. The name is placed into the SQL text
        /// with single quotes doubled, and a null name becomes an empty literal. Any failure is
        /// rethrown as a plain Exception carrying the original message.
        /// </summary>
        public List<CamposObrigatorios> VerificaCamposObr(string Tabela)
        {
            try
            {
                string sqlCamposObrigatorios = @"select NOME_CAMPO as NomeCampo,
                                                       DESCRICAO_CAMPO as DescricaoCampo
                                                  from FAT_CAMPOS_OBRIGATORIOS
                                                 where TABELA = '" + Tabela?.Replace("'", "''") + @"'
                                                   and OBRIGATORIO = 'S'";

                return Conexao.GetInstance().ObterLista<CamposObrigatorios>(sqlCamposObrigatorios);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao buscar campos obrigatórios. " + e.Message);
            }
        }
             
        /// <summary>
        /// Returns, joined by ", ", the DescricaoCampo of each required, checked field whose
        /// property is null or formats to an empty string through ObterValorFormatado, e.g.
        /// "Celular, CPF". It returns "" when nothing is missing or no checked field is required.
        /// </summary>
        public string ValidarCamposObrigatorios<T>(List<string> CamposConsistir, List<CamposObrigatorios> CamposObrigatorios, T objetoParaMapear)
        {
            try
            {
                string msgCampos = "";
                string separador = "";
                List<CamposObrigatorios> listaCamposConsistirObr = ObterCamposConsistirObrigatorios(CamposConsistir, CamposObrigatorios);
                if (listaCamposConsistirObr.Count > 0)
                {
                    foreach (var Campo in objetoParaMapear.GetType().GetProperties().ToList())
                    {
                        // Matching is by name: the column with underscores removed must equal the
                        // upper-cased property name, so DDD_CELULAR matches a property DddCelular.
                        // Properties with no matching column are ignored.
                        if (listaCamposConsistirObr.Exists(a => a.NomeCampo == Campo.Name.ToUpper()))
                        {
                            object valor = Campo.GetValue(objetoParaMapear);
                            if (string.IsNullOrEmpty((valor != null) ? Conexao.GetInstance().ObterValorFormatado(valor) : ""))
                            {
                                // Looks the entry up again by the same name and uses the
                                // description of the first entry with that name.
                                msgCampos += separador + listaCamposConsistirObr[listaCamposConsistirObr.FindIndex(item => item.NomeCampo == Campo.Name.ToUpper())].DescricaoCampo;
                                separador = ", ";

                            }

                        }

                    }
                }

                return msgCampos;

            }
            catch (Exception e)
            {
                throw new Exception("Falha ao validar campos obrigatórios. " + e.Message);
            }
        }

        /// <summary>
        /// Keeps the required fields whose NomeCampo appears in CamposConsistir, compared exactly,
        /// case and underscores included. It returns copies with underscores stripped from
        /// NomeCampo so they can be matched to property names; the input list is not changed.
        /// </summary>
        public List<CamposObrigatorios> ObterCamposConsistirObrigatorios(List<string> CamposConsistir, List<CamposObrigatorios> CamposObrigatorios)
        {
            List<CamposObrigatorios> CamposObrigatoriosConsistir = new List<CamposObrigatorios>();

            foreach (var camposObrigatorio in CamposObrigatorios)
            {
                if (CamposConsistir.Contains(camposObrigatorio.NomeCampo))
                {
                    CamposObrigatorios campoConsistir = new CamposObrigatorios();
                    campoConsistir.NomeCampo = camposObrigatorio.NomeCampo.Replace("_", "");
                    campoConsistir.DescricaoCampo = camposObrigatorio.DescricaoCampo;

                    CamposObrigatoriosConsistir.Add(campoConsistir);
                }
            }

            return CamposObrigatoriosConsistir;
        }

        /// <summary>
        /// Before reading, this forces brand-required fields back to 'S' in the shared table. Every
        /// read for a Renault/Drabetix branch, or a RALRETOR/CHRY/JEEP branch using WCD, therefore writes
        /// as well.
        /// </summary>
        public List<FatCamposObrigatoriosModel> GetListaCamposObrigatoriosFatParametro(int Empresa, int Revenda, string Tabela)
        {
            GerRevendaModulo moduloGerRevenda = new GerRevendaModulo(Empresa, Revenda);
            var utilizaWCD = moduloLanreriaParametro.UtilizaWCD(Empresa, Revenda);

            if (moduloGerRevenda.Marca == "RENA" || moduloGerRevenda.Marca == "NISS")
            {
                var ListaRenaultDrabetix = AlimentaObrigatoriosRenaultDrabetix();

                foreach (var item in ListaRenaultDrabetix)
                {
                    // Each update uses the list entry's own table, not the Tabela argument, so
                    // reading FAT_CLIENTE also resets CPF in FAT_PESSOA_FISICA. The updates run
                    // without a transaction, each on its own.
                    string SqlUpdRenaultDrabetix = @"update FAT_CAMPOS_OBRIGATORIOS set OBRIGATORIO = 'S' where TABELA = :Tabela and NOME_CAMPO = :NomeCampo ";

                    DbContext.Execute(SqlUpdRenaultDrabetix, new { Tabela = item.Tabela, NomeCampo = item.NomeCampo });
                }
            }

            // For these brands the fixed fields are forced back only when UtilizaWCD is true;
            // otherwise the read writes nothing.
            if (moduloGerRevenda.Marca == "RALRETOR" || moduloGerRevenda.Marca == "CHRY" || moduloGerRevenda.Marca == "JEEP")
            {
                if (utilizaWCD)
                {
                    var ListaLANRERIA = AlimentaObrigatoriosLANRERIA();
                    foreach (var item in ListaLANRERIA)
                    {
                        string SqlUpdateLANRERIA = @"update FAT_CAMPOS_OBRIGATORIOS set OBRIGATORIO = 'S' where TABELA = :Tabela and NOME_CAMPO = :NomeCampo ";

                        DbContext.Execute(SqlUpdateLANRERIA, new { Tabela = item.Tabela, NomeCampo = item.NomeCampo });
                    }
                }
            }

            // Returns every field of the table with its current flag, 'N' ones included, so they
            // can be shown and edited.
            var SQL = @"select NOME_CAMPO as NomeCampo,
                                   DESCRICAO_CAMPO as DescricaoCampo,
                                   TABELA as Tabela,
                                   OBRIGATORIO as Obrigatorio
                            from FAT_CAMPOS_OBRIGATORIOS where TABELA = :Tabela";

            return DbContext.ObterLista<FatCamposObrigatoriosModel>(SQL, new { Tabela });
        }

        /// <summary>
        /// Saves the flags by first setting every field of the table to 'S', then setting to 'N'
        /// only those the list marks 'N' and the brand rules allow. A field missing from the list,
        /// or sent with any other value, therefore ends as 'S'. The two updates run without a
        /// transaction.
        /// </summary>
        public void PutCamposObrigatorios(int Empresa, int Revenda, List<FatCamposObrigatoriosModel> lista, string Tabela)
        {
            GerRevendaModulo moduloGerRevenda = new GerRevendaModulo(Empresa, Revenda);
            var utilizaWCD = moduloLanreriaParametro.UtilizaWCD(Empresa, Revenda);
            var SQLupd = @"update FAT_CAMPOS_OBRIGATORIOS set OBRIGATORIO = 'S' where TABELA = :Tabela";

            DbContext.Execute(SQLupd, new { Tabela });

            var ListaCamposRetirar = lista.FindAll(list => list.Obrigatorio == "N");
            // FindAll never returns null; an empty result leaves every field of the table at 'S'.
            if (ListaCamposRetirar == null || ListaCamposRetirar.Count <= 0)
            {
                return;
            }

            var Campos = "";
            foreach (var item in ListaCamposRetirar)
            {
                //Se a revenda for ralretor e os campos obrigatorios so booleano das regras financeiras do wcd for true e for os campos q atendem os requiitos
                //do wcd o usuario nao podera retirar eles da consistencia 
                if (moduloGerRevenda.Marca == "RENA" || moduloGerRevenda.Marca == "NISS")
                {
                    // Fields required for Renault/Drabetix are silently skipped and stay 'S'.
                    if (AlimentaObrigatoriosRenaultDrabetix().Exists(x => x.NomeCampo == item.NomeCampo && x.Tabela == item.Tabela))
                    {
                        continue;
                    }
                }

                if ((moduloGerRevenda.Marca == "RALRETOR" || moduloGerRevenda.Marca == "CHRY" || moduloGerRevenda.Marca == "JEEP")
                    && utilizaWCD)
                {
                    // For RALRETOR/CHRY/JEEP, the LANRERIA fields are protected only when UtilizaWCD is
                    // true.
                    if (AlimentaObrigatoriosLANRERIA().Exists(x => x.NomeCampo == item.NomeCampo && x.Tabela == item.Tabela))
                    {
                        continue;
                    }
                }
                
                // Builds text such as " 'A', 'B'," with quotes inside names doubled; the trailing
                // comma is removed below.
                Campos += (" '" + item.NomeCampo?.Replace("'", "''") + "',");

            }

            // When every requested field was protected, nothing is set to 'N'.
            if (Campos.Length == 0)
            {
                return;
            }

            Campos = Campos.Remove(Campos.Length - 1);

            SQLupd = @"update FAT_CAMPOS_OBRIGATORIOS set OBRIGATORIO = 'N' where  NOME_CAMPO in ( " + Campos + " ) and TABELA = :Tabela";

            DbContext.Execute(SQLupd, new { Tabela });
        }

        /// <summary>
        /// Fields that stay mandatory for RALRETOR/CHRY/JEEP branches when WCD is in use.
        /// </summary>
        public List<FatCamposObrigatoriosModel> AlimentaObrigatoriosLANRERIA()
        {
            // A new list on each call; DescricaoCampo is left empty because only NomeCampo and
            // Tabela are compared.
            return new List<FatCamposObrigatoriosModel>() {
                new FatCamposObrigatoriosModel() { NomeCampo = "CELULAR", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "CEP_ENTREGA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "DDD_CELULAR", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "E_MAIL_CASA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "DTA_NASCIMENTO", DescricaoCampo = "", Tabela = "FAT_PESSOA_FISICA", },
                new FatCamposObrigatoriosModel() { NomeCampo = "CPF", DescricaoCampo = "", Tabela = "FAT_PESSOA_FISICA", }
            };
        }

        /// <summary>
        /// Fields that stay mandatory for Renault/Drabetix branches.
        /// </summary>
        public List<FatCamposObrigatoriosModel> AlimentaObrigatoriosRenaultDrabetix()
        {
            return new List<FatCamposObrigatoriosModel>() {
                new FatCamposObrigatoriosModel() { NomeCampo = "BAIRRO_ENTREGA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "CELULAR", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "CEP_ENTREGA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "COMPLEMENTO_ENTREGA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "DDD_TELEFONE", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "DDD_CELULAR", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "E_MAIL_CASA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "LOGRADOURO_ENTREGA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "NOME_PAIS", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "TELEFONE", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "TIPOVIA_ENTREGA", DescricaoCampo = "", Tabela = "FAT_CLIENTE", },
                new FatCamposObrigatoriosModel() { NomeCampo = "CPF", DescricaoCampo = "",Tabela = "FAT_PESSOA_FISICA", },
                new FatCamposObrigatoriosModel() { NomeCampo = "CGC", DescricaoCampo = "",Tabela = "FAT_PESSOA_JURIDICA", }
            };
        }

        /// <summary>
        /// True only when the row's flag is 'S'; a missing row or a null value counts as 'N', so
        /// the field is treated as not required.
        /// </summary>
        public bool VerificaParametroObrigatorioSexo(string tabela, string campo)
        {
            var SQL = $@"SELECT OBRIGATORIO FROM FAT_CAMPOS_OBRIGATORIOS WHERE TABELA = :tabela AND NOME_CAMPO = :campo";

            char? isObrigatorio = DbContext.ObterScalar<char?>(SQL, new { tabela, campo });

            return (isObrigatorio ?? 'N') == 'S';
        }
        

    }
}
