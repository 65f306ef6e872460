/*
 * Reads, validates and maintains the FAT_CEP postal-code table, and supplies lookups built on it
 * for the billing screens. Writes go through ValidaCEP first, then run their SQL statement, then
 * write a change-log entry through the general-functions helper with the row images from before
 * and after the change. Reads without a transaction go through the Conexao singleton. Reads and
 * writes that take an IDbTransaction run on the module's DbContext, so they join the caller's unit
 * of work. A CEP that is missing can be fetched from an external lookup, mapped onto a registered
 * street type, and inserted through the same InsertCEP path.
 */
using MelveLin.DTO.Models.Faturamento;
using Microsoft.AspNetCore.Http;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Faturamento.GetCep;
using MelveLin.DTO.Models.Geral;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using System.Data;
using MelveLin.Faturamento.Modulo;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCepModulo : BaseModulo
    {
        #region [ Properties ]

        /// <summary>
        /// Writes the change-log entries for inserts, updates and deletes, and records lookup
        /// failures in the error log.
        /// </summary>
        FuncoesGerais _funcoesGerais { get; set; }
        /// <summary>
        /// Fetches address data for a CEP from the external lookup used by InsereCepDoWebService.
        /// </summary>
        GetCepCadastroModulo _cepCadastroModulo { get; set; }
        /// <summary>
        /// Supplies the registered street types that a fetched street type must match before it is
        /// inserted.
        /// </summary>
        public GerTipoviaModulo _gerTipoviaModulo { get; set; }



        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Passes null to the context constructor; the helpers are then built on whatever DbContext
        /// the base exposes.
        /// </summary>
        public FatCepModulo() : this(null)
        {
            _funcoesGerais = new FuncoesGerais(DbContext);
            _cepCadastroModulo = new GetCepCadastroModulo(DbContext);
            _gerTipoviaModulo = new GerTipoviaModulo(DbContext);
        }

        /// <summary>
        /// All three helpers are built on the same context, so their queries and log writes share
        /// the connection given to this module.
        /// </summary>
        public FatCepModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            _funcoesGerais = new FuncoesGerais(DbContext);
            _cepCadastroModulo = new GetCepCadastroModulo(DbContext);
            _gerTipoviaModulo = new GerTipoviaModulo(DbContext);
        }

        #endregion

        #region [ Methods ]
        /// <summary>
        /// Returns the brief rows that match every filter given. A null cep or a blank text filter
        /// is left out, so calling with every filter empty lists the whole table. Text filters
        /// compare by equality, and single quotes are doubled before the text goes into the SQL.
        /// </summary>
        public IEnumerable<CEPBriefModel> ListAll(int? cep, string cidade, string bairro, string logradouro)
        {
            string sql = @"
                        SELECT
	                   CEP as Cep
                      ,CIDADE as Cidade
                      ,LOGRADOURO as Logradouro
                      ,BAIRRO as Bairro
                      ,TIPOVIA as TipoVia
                      ,UF
                      FROM FAT_CEP
                      where 1 = 1
                      ";
            // The "where 1 = 1" base lets each optional condition be appended the same way, with a
            // leading "and".
            sql += (cep.HasValue) ? (" and CEP = "+ cep +" ") : string.Empty;
            sql += (!string.IsNullOrWhiteSpace(cidade)) ? (" and Cidade = '" + cidade.Replace("'", "''") + "'") : string.Empty;
            sql += (!string.IsNullOrWhiteSpace(bairro)) ? (" and Bairro = '" + bairro.Replace("'", "''") + "'") : string.Empty;
            sql += (!string.IsNullOrWhiteSpace(logradouro)) ? (" and Logradouro = '" + logradouro.Replace("'", "''") + "'") : string.Empty;

            // Runs on the shared Conexao instance rather than on the module's DbContext.
            return Conexao.GetInstance().ObterLista<CEPBriefModel>(sql);

        }

        /// <summary>
        /// Returns the full row for one CEP, including the municipality codes and the ISSQN rate.
        /// </summary>
        public FatCEPModel GetCEP(int cep, IDbTransaction transaction = null)
        {
            string sql = @"
                       SELECT
	                       CEP as Cep
                           ,TIPOVIA as TipoVia
                           ,UF as UF
                           ,CIDADE as Cidade
                           ,LOGRADOURO as Logradouro
                           ,BAIRRO as Bairro
                           ,COD_MUNICIPIO as CodMunicipio
                           ,SIAFI_MUNICIPIO as SiafiMunicipio
                           ,COD_MUNICIPIO_ANP as CodMunicipioAnp
                           ,COD_TOM as CodTom
                           ,DTA_ULT_ALTERACAO as DtaUltAlteracao
                           ,ALIQUOTA_ISSQN as AliquotaIssqn
                           ,COD_MUNICIPIO_POMPEIA as CodMunicipioPompeia
                           ,COD_MUNICIPIO_SP as CodMunicipioSp
                    FROM FAT_CEP
                       ";
            sql += $" where CEP = {cep} ";
            // Without a transaction the read goes through the Conexao singleton. With one, it runs
            // on DbContext inside that transaction, so it sees the caller's uncommitted work.
            if (transaction == null)
            {
                return Conexao.GetInstance().Obter<FatCEPModel>(sql);
            }
            return DbContext.Obter<FatCEPModel>(sql, null, transaction);
        }

        /// <summary>
        /// Throws a 412 exception when the record cannot be saved and returns normally otherwise.
        /// cepAnt is the CEP the record had before an edit, or null for a new record.
        /// </summary>
        public void ValidaCEP(FatCEPModel cep,
                             int? cepAnt = null, // Parâmetro usado para verificar se já existe CEP para algum endereço
                             IDbTransaction transaction = null)
        {
            string sqlCep;
            int existeCep;

            // A street name requires a street type, but a record without a street name may leave
            // the type empty.
            if (!string.IsNullOrEmpty(cep.Logradouro) && string.IsNullOrEmpty(cep.TipoVia))
            {
                var mensagem = "É necessário selecionar o tipo de via para salvar";
                throw new BeltaroException(mensagem, null, 412);
            }

            if (string.IsNullOrEmpty(cep.Cidade))
            {
                var mensagem = "É necessário informar a cidade para salvar";
                throw new BeltaroException(mensagem, null, 412);
            }

            sqlCep = @"SELECT CEP
                             FROM FAT_CEP
                            WHERE CEP = :Cep";

            // The scalar is the CEP itself when a row exists, so any value above zero means the
            // CEP is already taken.
            existeCep = DbContext.ObterScalar<int>(sqlCep, new { cep.Cep }, transaction);
            if (existeCep > 0)
            {
                // Example: editing record 1310100 without changing its CEP gives existeCep
                // 1310100, equal to cepAnt, so the check passes. An insert has cepAnt null, so any
                // existing row fails.
                if (cepAnt != existeCep)
                {
                    // A null cepAnt means the caller is inserting, and this chooses the verb shown
                    // in the message.
                    string operacao = (!cepAnt.HasValue ? "cadastrar" : "alterar");

                    // The format pads and splits the number, so 1310100 is shown as 01310-100.
                    var mensagem = string.Format($"O CEP {existeCep.ToString("00000-000")} está em uso em outro cadastro.\r\n" +
                                     $"Para {operacao} esse endereço informe um CEP que não esteja em uso.");

                    throw new BeltaroException(mensagem, null, 412);
                }
            }
        }


        /// <summary>
        /// Validates with no previous CEP, so the insert is rejected when the CEP already exists.
        /// </summary>
        public void InsertCEP(FatCEPModel cep, IDbTransaction transaction = null)
        {
            ValidaCEP(cep, null, transaction);

            // Trailing spaces are removed from the city before it is stored. This runs after
            // ValidaCEP, which only rejects a null or empty city.
            if (!string.IsNullOrEmpty(cep.Cidade))
            {
                cep.Cidade = cep.Cidade.TrimEnd();
            }

            string sqlInsert = @"INSERT INTO FAT_CEP
                           (CEP
                           ,TIPOVIA
                           ,UF
                           ,CIDADE
                           ,LOGRADOURO
                           ,BAIRRO
                           ,COD_MUNICIPIO
                           ,SIAFI_MUNICIPIO
                           ,COD_MUNICIPIO_ANP
                           ,COD_TOM
                           ,DTA_ULT_ALTERACAO
                           ,ALIQUOTA_ISSQN
                           ,COD_MUNICIPIO_POMPEIA
                           ,COD_MUNICIPIO_SP)
                        VALUES
                           (:Cep,
                            :TipoVia,
                            :UF,
                            :Cidade,
                            :Logradouro,
                            :Bairro,
                            :CodMunicipio,
                            :SiafiMunicipio,
                            :CodMunicipioAnp,
                            :CodTom,
                            :DtaUltAlteracao,
                            :AliquotaIssqn,
                            :CodMunicipioPompeia,
                            :CodMunicipioSp)";

            // Both branches run the same insert and log write. When a transaction is given, both
            // receive it, so they commit or roll back together.
            if (transaction == null)
            {
                DbContext.Execute(sqlInsert, cep);

                // The "I" entry records the new row as both the old and the new image, keyed by
                // the CEP text; the two leading arguments are fixed at 1.
                _funcoesGerais.GravaLogAlteracao(1, 1,"I", "FAT_CEP", cep.Cep.ToString(), cep, cep);
            }
            else
            {
                 DbContext.Execute(sqlInsert, cep, transaction);

                _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FAT_CEP", cep.Cep.ToString(), cep, cep, transaction);
            }

        }
        /// <summary>
        /// Fetches a CEP from the external lookup and inserts it, translating the returned street
        /// type into a registered code. filtro_tipoVia is used when the lookup returns no street
        /// type. Any failure is logged and rethrown as a new Exception that carries the fetched
        /// data.
        /// </summary>
        public void InsereCepDoWebService(int empresa, int revenda, int cep, string filtro_tipoVia, IDbTransaction transaction = null)
        {
            GetCepModel cepWebService = null;
            try
            {

                // The lookup receives eight digits, so 1310100 is sent as 01310100.
                cepWebService = _cepCadastroModulo.GetCepCadastro(cep.ToString().PadLeft(8, '0'), empresa, revenda, transaction);

                // Loaded before the match so the fetched text can be compared against the
                // registered descriptions.
                var tipos_vias_cadastrados = _gerTipoviaModulo.ObterTiposViaSimples();

                if (cepWebService.linxcep.tipologradouro == null)
                {
                    cepWebService.linxcep.tipologradouro = filtro_tipoVia;
                }

                // Both sides are upper-cased, so "rua" matches "RUA". The record stores the
                // matched Codigo, not the description.
                var verifica_tipoViaExiste = tipos_vias_cadastrados.FirstOrDefault(x => x.Descricao.ToUpper() == cepWebService.linxcep.tipologradouro.ToUpper());

                // An unmatched street type stops the method before anything is written; the catch
                // below logs it and adds the fetched data.
                if (verifica_tipoViaExiste == null)
                {
                    verifica_tipoViaExiste = new TipoGenericoModel();

                    throw new Exception("Campo TipoVia com o valor [ " + filtro_tipoVia + " ], não cadatrado na tabela GER_TIPOVIA! " +
                          "Enviar nesse campo um valor válido já cadastrado na tabela GER_TIPOVIA do sistema! Acessar tela no sistema: [ Configuração -> Cadastros -> Tipos de Via ], " +
                          "para verificar parâmtros já cadastrados");
                }


                // Text fields are upper-cased and stripped of special characters. The municipality
                // code falls back to 0 when it is not numeric, and the change date is the current
                // time.
                FatCEPModel cep_model = new FatCEPModel
                {
                    Cep = Convert.ToInt32(cepWebService.linxcep.cep),
                    TipoVia = CNPUtils.RemoverCarateresEspeciais(verifica_tipoViaExiste.Codigo),
                    UF = CNPUtils.RemoverCarateresEspeciais(cepWebService.linxcep.uf.ToUpper()),
                    Cidade = CNPUtils.RemoverCarateresEspeciais(cepWebService.linxcep.cidade.ToUpper()),
                    Logradouro = CNPUtils.RemoverCarateresEspeciais(cepWebService.linxcep.logradourooficial.ToUpper()),
                    Bairro = CNPUtils.RemoverCarateresEspeciais(cepWebService.linxcep.bairro.ToUpper()),
                    CodMunicipio = CNPUtils.StrToIntDef(cepWebService.linxcep.ibge, 0),
                    DtaUltAlteracao = DateTime.Now
                };

                // Goes through the normal insert, so validation applies and a CEP that is already
                // registered is rejected.
                InsertCEP(cep_model, transaction);

            }
            catch (Exception ex)
            {
                // The error is logged before the rethrow, so it is recorded even though the caller
                // sees only the wrapped exception.
                var serializeObjeto = "";
                _funcoesGerais.GravaLogErro(empresa, revenda, "Erro ao cadastrar CEP do WebService.",
                                "FatCepModulo", ex.Message, null, null);

                // cepWebService is still null when the lookup itself failed; in that case an empty
                // string is appended.
                if (cepWebService != null)
                {
                    serializeObjeto = JsonConvert.SerializeObject(cepWebService);
                }

                // The new exception keeps only the original message, followed by the JSON of the
                // fetched data.
                throw new Exception(ex.Message + " [cepWebService]: " + serializeObjeto);
            }
        }
        /// <summary>
        /// cep is the record's current key. obj holds the new values and may carry a different CEP.
        /// </summary>
        public void UpdateCEP(FatCEPModel obj, int cep)
        {
            // Passing the current key lets the record keep its own CEP while rejecting a change to
            // a CEP used by another record.
            ValidaCEP(obj, cep);

            // An empty street type is stored as null.
            if (obj.TipoVia == "") obj.TipoVia = null;

            // Read before the update so the log holds the prior image.
            FatCEPModel cepAntigo = GetCEP(cep);

            // The key column is rewritten from obj while the WHERE uses the old value; this is how
            // a change of CEP is applied.
            var sqlUpdate = $@"UPDATE FAT_CEP SET
                            CEP = :Cep,
                            TIPOVIA = :TipoVia,
                            UF = :UF,
                            CIDADE = :Cidade,
                            LOGRADOURO = :Logradouro,
                            BAIRRO = :Bairro,
                            COD_MUNICIPIO = :CodMunicipio,
                            SIAFI_MUNICIPIO = :SiafiMunicipio,
                            COD_MUNICIPIO_ANP = :CodMunicipioAnp,
                            COD_TOM = :CodTom,
                            DTA_ULT_ALTERACAO = :DtaUltAlteracao,
                            ALIQUOTA_ISSQN = :AliquotaIssqn,
                            COD_MUNICIPIO_POMPEIA = :CodMunicipioPompeia,
                            COD_MUNICIPIO_SP = :CodMunicipioSp
                        where 
                            CEP = {cep}";

            // Runs without a transaction.
            DbContext.Execute(sqlUpdate, obj);

            // The "A" entry records the old and new images, keyed by the new CEP.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FAT_CEP", obj.Cep.ToString(), cepAntigo, obj);
        }

        /// <summary>
        /// Reads the row before the delete so the "E" log entry keeps the deleted data, passed as
        /// both images.
        /// </summary>
        public void RemoveCEP(int cep)
        {
            FatCEPModel cepAntigo = GetCEP(cep);

            string sqlRemove = @"
                        DELETE FROM FAT_CEP
                            WHERE CEP = " + cep + @"
                       ";

            DbContext.Execute(sqlRemove);

            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FAT_CEP", cep.ToString(), cepAntigo, cepAntigo);
        }

        /// <summary>
        /// Sets one ISSQN rate on every FAT_CEP row of the listed cities. model.municipios has the
        /// form "CITY,UF;CITY,UF", the same separators GetSelRegistroCidadeUF sets, and every entry
        /// needs both parts.
        /// </summary>
        public void DuplicarAliquota(DuplicarAliquotaModel model)
        {
            //Recebe a string de cidades e quebra em uma lista

            List<FatCodMunicipioModel> listaMunicipios = new List<FatCodMunicipioModel>();

            // Empty entries from doubled or trailing semicolons are dropped.
            var cidades = model.municipios.Split(";", StringSplitOptions.RemoveEmptyEntries);

            foreach (var cidade in cidades)
            {
                var aux = cidade.Split(",", StringSplitOptions.None);

                // Only the city and UF are used; CEP and CodMunicipio are set to 0 and not read
                // afterwards.
                listaMunicipios.Add(new FatCodMunicipioModel() { CEP = 0, CodMunicipio = 0, Municipio = aux[0], UF = aux[1] });
            }

            //Verifica se existem cidades na lista

            if (listaMunicipios.Count == 0)
            {
                // With no entries, no statement is built or run.
                return;
            }

            //Cria a StringSql
            var strSql = $" UPDATE FAT_CEP SET ALIQUOTA_ISSQN = {model.novaAliquota.ToString().Replace(",", ".")} WHERE (CIDADE = '{listaMunicipios[0].Municipio.Replace("'", "''")}' and UF = '{listaMunicipios[0].UF.Replace("'", "''")}') ";

            // Each further city adds an OR group. Example: "SAO PAULO,SP;CAMPINAS,SP" with rate
            // 5,5 gives SET ALIQUOTA_ISSQN = 5.5 WHERE (CIDADE = 'SAO PAULO' and UF = 'SP') or
            // (CIDADE = 'CAMPINAS' and UF = 'SP'). The comma in the rate becomes a dot for the
            // SQL.
            for (int i = 1; i < listaMunicipios.Count; i++)
            {
                strSql += $" or (CIDADE = '{listaMunicipios[i].Municipio.Replace("'", "''")}' and UF = '{listaMunicipios[i].UF.Replace("'", "''")}') ";
            }

            //executar a Query no Banco

            try
            {
                // Runs on the shared Conexao instance, outside any transaction.
                Conexao.GetInstance().ManipulasiData(strSql);
                return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a multi-select list of distinct city and state pairs from FAT_CEP.
        /// </summary>
        public SelRegistro GetSelRegistroCidadeUF()
        {
            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = true;
            // The key is the pair of columns. Selections are joined with ";" between records and
            // "," between fields, which matches what DuplicarAliquota splits.
            selRegistro.fCampoChave = "CIDADE;ESTADO";
            selRegistro.fSeparadorRegistro = ";";
            selRegistro.fSeparadorCampo = ",";
            selRegistro.Colunas = new string[] { "CIDADE", "ESTADO" };
            // Rows with a null city, a city of a single space or a null UF are left out, and the
            // list is ordered by city.
            selRegistro.fCommandText = @"
                                        SELECT DISTINCT CIDADE, 
                                        UF ESTADO FROM FAT_CEP 
                                            WHERE CIDADE IS NOT NULL 
                                            AND CIDADE <> ' ' 
                                            AND UF IS NOT NULL 
                                            ORDER BY CIDADE
                                        ";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;

            SelRegistro sel = selRegistro;

            // execute is called before returning, so callers receive a selector that has already
            // been executed.
            sel.execute();

            return (sel);
        }

        /// <summary>
        /// Returns an anonymous object with three flags for the CEP screen: whether to show the
        /// CNAE fiscal field, whether the municipality code is required, and whether the CEP lookup
        /// integration is on.
        /// </summary>
        public object ObterInputsVisiveis(int empresa, int revenda)
        {
            var parametroModulo = new FatParametroModulo();

            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(empresa, revenda);

            // The CNAE fiscal field is shown only when the revenda's TipoMarca is "P".
            bool exibirCnaeFiscal = gerRevendaModulo.TipoMarca == "P";

            bool madvObrigatorio = parametroModulo.ObrigarInfCodMunicipioVal(empresa, revenda);
            bool exibirGetCEP = parametroModulo.UtilizaIntegracaoGetCep(empresa, revenda);

            return new { exibirCnaeFiscal, madvObrigatorio, exibirGetCEP };
        }

        /// <summary>
        /// Returns the municipality lookup result together with a message. The message is set only
        /// when the user lacks permission 455 and the code is not found; a permitted user gets a
        /// null model with no message.
        /// </summary>
        public object ValidaCodigoMunicipio(int codigo, int usuario)
        {
            string mensagem = null;
            var funcaoGerais = new FuncoesGerais();
            bool acesso = funcaoGerais.PermissaoFuncao(usuario, 455);

            var FatCodMunicipioModel = new FatCodMunicipioModulo().VerificaCodMunicipio(codigo);

            if (!acesso && FatCodMunicipioModel == null)
            {
                mensagem = "Registro não encontrado!";
            }

            return new
            {
                Mensagem = mensagem,
                FatCodMunicipioModel = FatCodMunicipioModel
            };
        }

        /// <summary>
        /// Returns the CEP registered for one empresa and revenda, as text.
        /// </summary>
        public string ObterCepRevenda(int empresa, int revenda)
        {
            string sql =
                   @"SELECT 
	                        gr.CEP
                        FROM 
	                        GER_REVENDA gr
                        WHERE 
	                        gr.EMPRESA = :empresa 
                        AND 
	                        gr.REVENDA = :revenda";

            return DbContext.Obter<string>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Returns COD_MUNICIPIO for the given CEP, as text.
        /// </summary>
        public string ObterCodMunicipio(string cep)
        {
            string sql =
                   @"SELECT 
	                        COD_MUNICIPIO 
                        FROM 
	                        FAT_CEP
                        WHERE 
	                        CEP = :cep";

            return DbContext.Obter<string>(sql, new { cep });
        }

        /// <summary>
        /// Searches by parametros.Cep and maps street type, street, district, city and state onto
        /// the response property names.
        /// </summary>
        public BuscarCEPResponse BuscarCEP(BuscarCEP parametros, IDbTransaction transaction = null)
        {
            string sql = @"
                        select TIPOVIA TipoVia,
                                LOGRADOURO Endereco,
                                BAIRRO Bairro,
                                CIDADE Cidade,
                                UF Estado
                        from FAT_CEP 
                        where CEP = :Cep
                        ";

            var retorno = DbContext.Obter<BuscarCEPResponse>(sql, parametros, transaction);

            // When no row is found, an empty response is returned instead of null, so callers can
            // read its properties without a null check.
            return retorno ?? new BuscarCEPResponse();
        }

        /// <summary>
        /// Looks up a CEP and, when it is missing, runs a two-step confirmation. The first call,
        /// with no answer, throws an exception carrying a yes/no dialog; the caller then calls
        /// again with PerguntaCadastrarCep set.
        /// </summary>
        public ObterCepCadastroResult ObterCepCadastro(ObterCepCadastroRequest request)
        {
            ObterCepCadastroResult result = new ObterCepCadastroResult();

            result.InfoCep = GetCEP(request.Cep);


            if (result.InfoCep == null)
            {
                // An empty answer means the question has not been asked yet.
                if (string.IsNullOrEmpty(request.PerguntaCadastrarCep))
                {
                    BeltaroDialogConfirmationModel beltaroDialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("CEP não encontrado, deseja cadastrá-lo?");

                    var mensagem = "Operação necessita de confirmação";

                    // The dialog model travels inside the exception, which is raised with status
                    // 208.
                    throw new BeltaroException(mensagem, "", null, 208, "", beltaroDialog);
                }
                else if (request.PerguntaCadastrarCep == "S")
                {
                    FuncoesGerais funcoesGerais = new FuncoesGerais();

                    // With the answer "S", the user must have access to menu 58050; the result
                    // then only tells the client to open the CEP registration screen.
                    if (funcoesGerais.PermissaoMenu(58050, request.Empresa, request.Revenda, request.Usuario))
                    {
                        result.AbrirTelaCadastroCep = true;
                    }
                    else
                    {
                        var mensagem = $"Sem permissão de acesso ao menu. \r\n" +
                                        $"Menu: [{58050} - {"Faturamento > Cadastros > CEP"}]";

                        throw new BeltaroException(mensagem, null, 412);
                    }
                }
            }

            // Any other answer, such as "N", returns InfoCep null and AbrirTelaCadastroCep false.
            return result;
        }

        /// <summary>
        /// Builds a selector of distinct municipality codes and cities, limited to CEPs that some
        /// revenda uses.
        /// </summary>
        public SelRegistro SelRegistroCep(SelRegistroCepRequest request, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();

            // The key is numeric and comes from the "Cód." column; request.Selecionados pre-marks
            // entries.
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCommandText = @"SELECT DISTINCT COD_MUNICIPIO, CIDADE FROM FAT_CEP WHERE CEP IN (SELECT CEP FROM GER_REVENDA)";
            selRegistro.fCampoDescricao = "Cidade";
            selRegistro.Colunas = new string[] { "Cód.", "Cidade" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = request.Selecionados;

            SelRegistro sel = selRegistro;

            sel.execute();

            return (sel);
        }
        #endregion
    }
}
