/*
 * Stores and reads the test-drive records of a CRM contact in CAC_CONTATO_TESTDRIVE, keyed by
 * empresa, revenda, contato and a per-contact SEQUENCIA. Every insert path numbers the new row as
 * the contact's current maximum plus one. PostCacContatoTestDrive and
 * IncluirRegistroCacContatoDrabetixDealer read that number first through BuscaBrirazoSequencia,
 * and GravarRegistroTestDriveFaa computes it inside a single INSERT ... SELECT. The lookup methods
 * return brands, eligible models and reasons for not doing a test drive.
 * GravarRegistroTestDriveFaa turns the option 0, 1 or 2 into the NOVO_USADO code N, U or * that
 * the read queries translate back into text. After writing, it may log a contact activity or send
 * a status update, depending on the revenda's brand code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Infra;
using NPOI.HSSF.Record;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using NPOI.SS.Formula.Functions;
using static NPOI.HSSF.Util.HSSFColor;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using System.Data.Common;

namespace MelveLin.CRM.Modulo
{
    public class CacContatoTestDriveModulo : BaseModulo
    {

        /// <summary>
        /// Overwrites any Sequencia the caller set with the next free number for the contact, then
        /// inserts the columns bound by name from the model's properties. Nothing is returned, so
        /// callers read the assigned number back from CacContatoTestDrive.Sequencia.
        /// </summary>
        public void PostCacContatoTestDrive(CacContatoTestDriveModel CacContatoTestDrive)
        {

            CacContatoTestDrive.Sequencia = BuscaBrirazoSequencia(CacContatoTestDrive.Empresa, CacContatoTestDrive.Revenda, CacContatoTestDrive.Contato);

            string sSql = @"insert into CAC_CONTATO_TESTDRIVE 
                        ( EMPRESA , REVENDA , CONTATO , SEQUENCIA , DTA_HORA , MODELO , NOVO_USADO , VERIFICADOR , MOTIVO_NAO_TESTDRIVE, LISTA_ATRIBUTOS ) values 
                        ( :Empresa, :Revenda, :Contato, :Sequencia, :DtaHora,  :Modelo, :NovoUsado,  :Verificador, :MotivoNaoTestDrive,  :ListaAtributos)";
            Conexao.GetInstance().Execute<CacContatoTestDriveModel>(sSql, CacContatoTestDrive);
        }

        /// <summary>
        /// Returns the next sequence for a contact as max(SEQUENCIA)+1, with coalesce turning an
        /// empty set into 0: no rows gives 1, and rows 1, 2 and 5 give 6. The scalar is read from
        /// the first cell of the first table and parsed, so Int32.Parse throws if the value does
        /// not fit an Int32.
        /// </summary>
        private Int32 BuscaBrirazoSequencia(Int32 Empresa, Int32 Revenda, Int64 Contato)
        {
            var sql = $"select coalesce(max(SEQUENCIA),0) + 1 from CAC_CONTATO_TESTDRIVE where EMPRESA = {Empresa} and REVENDA = {Revenda} and CONTATO = {Contato}";

            return Int32.Parse(Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Lists every test drive of one contact with readable labels. The CASE maps N, U and * to
        /// Novo, Usado and Nenhum and leaves any other code null. The correlated subquery fetches
        /// the reason text, which is null when no reason matches. The left join keeps rows whose
        /// model has no VEI_MODELO entry, with DesModelo null. Rows come back by SEQUENCIA, since
        /// CONTATO is fixed by the filter.
        /// </summary>
        public List<CacContatoTestDriveFaaModel> ObterDadosTestDriveFaa(int empresa, int revenda, long contato)
        {
            var query = $@" select TD.EMPRESA as Empresa,                
                                    TD.REVENDA as Revenda,              
                                    TD.SEQUENCIA as Sequencia,             
                                    TD.DTA_HORA as DtaHora,                 
                                    TD.MODELO as Modelo,                 
                                    TD.NOVO_USADO as NovoUsado,             
                                    TD.MOTIVO_NAO_TESTDRIVE as MotivoNaoTestDrive,     
                                    TD.VERIFICADOR as Verificador,             
                                    TD.LISTA_ATRIBUTOS as ListaAtributos,         
                                    MOD.DES_MODELO as DesModelo, 
                                    case TD.NOVO_USADO 
                                      when 'N' then 'Novo'
                                      when 'U' then 'Usado'
                                      when '*' then 'Nenhum'
                                    end Nu2, 
                                   (select MOT.DES_MOTIVO 
                                      from GER_MOTIVO MOT 
                                      where MOT.EMPRESA = TD.EMPRESA 
                                        and MOT.REVENDA = TD.REVENDA 
                                        and MOT.MOTIVO = TD.MOTIVO_NAO_TESTDRIVE) MotivoNt  
                             from CAC_CONTATO_TESTDRIVE TD 
                               left join VEI_MODELO MOD 
                                    on (TD.EMPRESA = MOD.EMPRESA and TD.MODELO = MOD.MODELO) 
                             where TD.EMPRESA = {empresa}
                               and TD.REVENDA = {revenda}
                               and TD.CONTATO = {contato}
                             order by TD.CONTATO, TD.SEQUENCIA ";

            return DbContext.ObterLista<CacContatoTestDriveFaaModel>(query, true);
        }

        /// <summary>
        /// Returns every row of GER_MARCA, with no empresa filter, sorted by brand name.
        /// </summary>
        public List<GerMarcaModel> GetMarcaTestDriveFaa()
        {
            var query = @"SELECT MARCA marca,
                                       NOME_MARCA nomeMarca
                                  FROM GER_MARCA ORDER BY NOME_MARCA";

            return DbContext.ObterLista<GerMarcaModel>(query);
        }

        /// <summary>
        /// Picks the model list by option. Null or 0 gives models flagged VEICULO_TEST_DRIVE = 'S'
        /// in OFI_FICHA_SEGUIMENTO. 1 gives models that have used vehicles (NOVO_USADO = 'U') in a
        /// situation marked DISP_VENDA = 'S'.
        /// </summary>
        public List<MarcaModeloModel> GetModeloTestDriveFaa(int empresa, string marca, int? opcaoIndex)
        {
            var query = "";

            if (opcaoIndex == null || opcaoIndex == 0)
            {
                query = @"SELECT VF.MARCA Marca,
                                    VM.MODELO Modelo,
                                    VM.DES_MODELO DesModelo
                               FROM VEI_MODELO VM,
                                    VEI_FAMILIA VF,
                                    OFI_FICHA_SEGUIMENTO OFS
                              WHERE VM.EMPRESA = VF.EMPRESA
                                AND VM.FAMILIA = VF.FAMILIA
                                AND VM.EMPRESA = OFS.EMPRESA
                                AND VM.MODELO = OFS.MODELO
                                AND OFS.VEICULO_TEST_DRIVE = 'S'
                                AND VM.EMPRESA = :empresa";
            }

            if (opcaoIndex == 1)
            {
                // DISTINCT is needed because the join goes through VEI_VEICULO, which yields one
                // row per vehicle; three used cars of one model would otherwise list that model
                // three times.
                query = @"SELECT DISTINCT VF.MARCA Marca,
                                             VM.MODELO Modelo,
                                             VM.DES_MODELO DesModelo
                                        FROM VEI_MODELO VM,
                                             VEI_FAMILIA VF,
                                             VEI_VEICULO VV,
                                             VEI_SITUACAO VS
                                       WHERE VM.EMPRESA = VF.EMPRESA
                                         AND VM.FAMILIA = VF.FAMILIA
                                         AND VM.EMPRESA = VV.EMPRESA
                                         AND VM.MODELO = VV.MODELO
                                         AND VS.EMPRESA = VV.EMPRESA
                                         AND VS.SITUACAO = VV.SITUACAO
                                         AND VV.NOVO_USADO = 'U'
                                         AND VS.DISP_VENDA = 'S'
                                         AND VM.EMPRESA = :empresa";
            }

            // The brand filter is appended only when marca has text, and the marca parameter is
            // passed either way. The appended clause relies on the VF alias that both queries
            // define.
            if (!string.IsNullOrEmpty(marca))
            {
                query = query += " AND VF.MARCA = :marca ";
            }

            return DbContext.ObterLista<MarcaModeloModel>(query, new { empresa, marca });
        }

        /// <summary>
        /// Offers only reasons of TIPO_MOTIVO 'I' for the given empresa and revenda; DISTINCT
        /// collapses repeated MOTIVO/description pairs.
        /// </summary>
        public List<ComboGerMotivo> GetMotivoNaoRealizacaoTestDriveFaa(int empresa, int revenda)
        {
            var query = @"SELECT DISTINCT MOTIVO Motivo, 
                                         DES_MOTIVO DescricaoMotivo
                                    FROM GER_MOTIVO
                                   WHERE EMPRESA = :empresa 
                                     AND REVENDA = :revenda 
                                     AND TIPO_MOTIVO = 'I'";
            return DbContext.ObterLista<ComboGerMotivo>(query, new { empresa, revenda });
        }

        /// <summary>
        /// Validates the option, writes one test-drive row and then runs brand-dependent follow-up.
        /// The checks run in order: a null OpcaoIndex fails first, then option 2 without a reason.
        /// An OpcaoIndex outside 0 to 2 is rejected only at the switch, after the revenda, date and
        /// last-providencia lookups but before anything is written.
        /// </summary>
        public void GravarRegistroTestDriveFaa(CacContatoGravarTestDriveFaaModel model)
        {
            if (model.OpcaoIndex == null)
            {
                throw new BeltaroException("Selecione o interesse de test-drive para continuar.");
            }

            if (model.OpcaoIndex == 2 && model.MotivoNaoRealizacao == null)
            {
                throw new BeltaroException("Selecione o motivo de não realização para continuar.");
            }

            // The revenda's brand code decides which follow-up runs after the insert. It is
            // compared with Equals, so Marca must not be null.
            var revendaModel = new GerRevendaModulo(model.Empresa, model.Revenda);
            string marca = revendaModel.Marca;
            string novoUsado;
            // The stored timestamp comes from FuncoesGerais.DataHora for this empresa and revenda,
            // while the activity calls further down use DateTime.Now directly.
            DateTime dtaHora = new FuncoesGerais().DataHora(model.Empresa, model.Revenda, DateTime.Now);

            // PROTECAO PARA FLEXIBILIZAR A PASSAGEM DO PARAMETRO NA PROCEDURE
            model.Modelo = string.IsNullOrEmpty(model.Modelo) ? null : model.Modelo;

            // MOTIVO DE NAO TEST-DRIVE
            model.MotivoNaoRealizacao = model.MotivoNaoRealizacao != null ? model.MotivoNaoRealizacao : null;

            // RECUPERA A ULTIMA PROVIDENCIA REALIZADA PARA O CONTATO
            long ultimaProvidencia = new CacProvidenciaModulo().RetornaUltimaProvidenciaContato(model.Empresa, model.Revenda, model.Contato);

            // Holds "ORACLE" on Oracle and "SQLSERVER" otherwise. It is passed to
            // CNPUtils.DataHoraPSql so that dtaHora is written into the SQL text in that
            // database's form.
            var bancoSqlNaoOracle = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // Maps the option to the NOVO_USADO code: 0 to N, 1 to U and 2 to *.
            switch (model.OpcaoIndex)
            {
                case 0: novoUsado = "N"; break;
                case 1: novoUsado = "U"; break;
                case 2: novoUsado = "*"; break;
                default:
                    throw new BeltaroException("Valores permitidos para o campo OpcaoIndex: 0 - Novo, 1 - Usado, 2 - Não realizado.");
            }

            // The sequence is computed inside the INSERT ... SELECT. The aggregate without GROUP
            // BY yields one row even when the contact has no test drives, so the first row gets 1
            // and a contact with sequences 1 to 4 gets 5. The date and novoUsado are written into
            // the text and the other values are bound parameters; LISTA_ATRIBUTOS is not set here.
            var query = $@"INSERT INTO CAC_CONTATO_TESTDRIVE 
                                            ( EMPRESA,
                                              REVENDA,
                                              CONTATO,
                                              SEQUENCIA,
                                              DTA_HORA,
                                              MODELO,
                                              NOVO_USADO,
                                              VERIFICADOR,
                                              MOTIVO_NAO_TESTDRIVE
                                            )
                                SELECT :Empresa,
                                       :Revenda,
                                       :Contato,
                                       COALESCE(MAX(SEQUENCIA), 0) + 1,
                                       {CNPUtils.DataHoraPSql(dtaHora, bancoSqlNaoOracle)},
                                       :Modelo,
                                       '{novoUsado}',
                                       :ultimaProvidencia,
                                       :MotivoNaoRealizacao
                                  FROM CAC_CONTATO_TESTDRIVE
                                       WHERE EMPRESA = :Empresa
                                         AND REVENDA = :Revenda
                                         AND CONTATO = :Contato";

            // The anonymous object supplies exactly the bound names the statement uses, and
            // ultimaProvidencia fills the VERIFICADOR column.
            DbContext.Execute(query, new { model.Empresa, model.Revenda, model.Contato, model.Modelo, ultimaProvidencia, model.MotivoNaoRealizacao });

            // Selrozo branches log an RTD activity when the test drive was not done and a TDR
            // activity otherwise.
            if (marca.Equals("TOYO"))
            {
                //SE NÃO REALIZAR O TEST-DRIVE 

                if (model.OpcaoIndex.HasValue && model.OpcaoIndex.Value == 2)
                {
                    // OpcaoIndex is non-null here because null was rejected at the top, so the
                    // HasValue test always passes and only option 2 reaches this call.
                    new FuncoesGeraisOficinaModulo().PostCacAtividade(model.Empresa, model.Revenda, model.Contato, "RTD", 0, "N", "", DateTime.Now, null, null, false);
                }
                else
                { //SE REALIZAR O TEST-DRIVE
                    new FuncoesGeraisOficinaModulo().PostCacAtividade(model.Empresa, model.Revenda, model.Contato, "TDR", 0, "R", "", DateTime.Now, null, null, false);
                }
            }

            // Ralretor, Chrysler and Jeep branches always send status 5 to the LANRERIA CRM, even when
            // option 2 marked the test drive as not done.
            if (marca.Equals("RALRETOR") || marca.Equals("CHRY") || marca.Equals("JEEP"))
            {
                // Only the contact keys and Usuario come from the request. The status, zeroed
                // codes and empty strings are fixed, so neither the chosen model nor the option
                // reaches this update.
                var modelRalretor = new VeiAtualizaCRMFCAModel()
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.Contato,
                    CodigoStatus = 5, //REALIZACAO DE TEST-DRIVE
                    Usuario = model.Usuario,
                    CodigoMotivo = 0,
                    Providencia = 0,
                    FormaContato = 0,
                    Cliente = 0,
                    ProdutoComprado = "",
                    Chassi = "",
                    Descricao = "REALIZAÇÃO DE TEST-DRIVE."
                };

                // Runs after the INSERT has executed, so any exception raised here comes after the
                // test-drive row was sent to the database.
                new LanreriaParametroModulo().AtualizaCRMFCA(modelRalretor);
            }
        }

        /// <summary>
        /// Deletes one row by its full key and does not renumber the remaining sequences. Because
        /// new rows take max+1, deleting the highest number lets it be reused. With rows 1, 2 and
        /// 3, deleting 3 makes the next insert 3 again, while deleting 2 makes it 4.
        /// </summary>
        public void ExcluirRegistroTestDriveFaa(int empresa, int revenda, long contato, int sequencia)
        {
            var query = @"DELETE FROM CAC_CONTATO_TESTDRIVE
                                      WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda
                                        AND CONTATO = :contato
                                        AND SEQUENCIA = :sequencia";

            DbContext.Execute(query, new { empresa, revenda, contato, sequencia });
        }

        /// <summary>
        /// Looks up a revenda's test drives by external identifiers, building the parenthesised OR
        /// group from whichever identifiers are given. Both identifiers give ID_DDT = :IdDdt OR the
        /// lead-code comparison, and one gives just its own comparison.
        /// </summary>
        public List<NisValidaTestDriveModel> BuscaDadosDrabetixDealer(int empresa, int revenda, string idDdt, string idLead)
        {
            string sql = @"
                SELECT 
                    MODELO Modelo, 
                    DTA_HORA DataTestDrive 
                FROM 
                    CAC_CONTATO_TESTDRIVE 
                WHERE 
                    EMPRESA = :Empresa 
                AND REVENDA = :Revenda 
                AND ( 
            ";

            if (!String.IsNullOrEmpty(idDdt))
            {
                sql += "ID_DDT = :IdDdt";
            }

            // idLead is tested with IsNullOrWhiteSpace and idDdt with IsNullOrEmpty. A
            // whitespace-only idLead is therefore left out, while a whitespace-only idDdt still
            // becomes a condition.
            if (!String.IsNullOrWhiteSpace(idLead))
            {
                if (!String.IsNullOrEmpty(idDdt))
                {
                    sql += " OR ";
                }
                sql += " CODIGO_LEAD_NA_RENAULT = :IdLead";
            }

            sql += ")";
            return DbContext.ObterLista<NisValidaTestDriveModel>(sql, new { empresa, revenda, idDdt, idLead });
        }

        /// <summary>
        /// Uses the same numbering and insert as PostCacContatoTestDrive, adds ID_DDT, and returns
        /// the assigned sequence. Sequencia has just been set, so .Value does not throw.
        /// </summary>
        public int IncluirRegistroCacContatoDrabetixDealer(CacContatoTestDriveModel cacContatoTestDrive)
        {
            cacContatoTestDrive.Sequencia = BuscaBrirazoSequencia(cacContatoTestDrive.Empresa, cacContatoTestDrive.Revenda, cacContatoTestDrive.Contato);

            string sSql = @"insert into CAC_CONTATO_TESTDRIVE 
                        ( EMPRESA , REVENDA , CONTATO , SEQUENCIA , DTA_HORA , MODELO , NOVO_USADO , VERIFICADOR , MOTIVO_NAO_TESTDRIVE, LISTA_ATRIBUTOS, ID_DDT ) values 
                        ( :Empresa, :Revenda, :Contato, :Sequencia, :DtaHora,  :Modelo, :NovoUsado,  :Verificador, :MotivoNaoTestDrive,  :ListaAtributos, :IdDdt)";

            DbContext.Execute(sSql, cacContatoTestDrive);

            return cacContatoTestDrive.Sequencia.Value;
        }

        /// <summary>
        /// Returns the same labels as ObterDadosTestDriveFaa in a smaller shape: sequence, date,
        /// model description, novo/usado text and reason. The filters are bound parameters, and the
        /// query has no ORDER BY.
        /// </summary>
        public List<InicializaAbaTestDriveContatosInteresseModel> InicializaAbaTestDriveContatosInteresse(int empresa, int revenda, long contato)
        {
            var query = @"select 
                                TD.SEQUENCIA Sequencia, 
                                TD.DTA_HORA DtaHora, 
                                MOD.DES_MODELO DesModelo, 
                                case TD.NOVO_USADO 
                                    when 'N' then 'Novo'
                                    when 'U' then 'Usado'
                                    when '*' then 'Nenhum'
                                end as NovoUsado, 
                                (select MOT.DES_MOTIVO 
                                 from GER_MOTIVO MOT 
                                 where MOT.EMPRESA = TD.EMPRESA 
                                   and MOT.REVENDA = TD.REVENDA 
                                   and MOT.MOTIVO = TD.MOTIVO_NAO_TESTDRIVE) as Motivo  
                            from 
                                CAC_CONTATO_TESTDRIVE TD 
                                left join VEI_MODELO MOD on TD.EMPRESA = MOD.EMPRESA and TD.MODELO = MOD.MODELO 
                            where 
                                TD.EMPRESA = :empresa
                                and TD.REVENDA = :revenda
                                and TD.CONTATO = :contato";

            return DbContext.ObterLista<InicializaAbaTestDriveContatosInteresseModel>(query, new { empresa, revenda, contato });
        }
    }
}
