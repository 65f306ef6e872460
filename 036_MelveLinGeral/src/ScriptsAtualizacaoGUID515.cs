/*
 * Builds the ordered list of database change steps for one update. Each ScriptsGUIDModel entry
 * pairs a SQL statement with a GUID_ string, a dialect tag (empty, ORACLE or SQLSERVER), two flags
 * and version text. GetLista creates a new list on each call, appends every entry in a fixed
 * sequence, then sets VersaoDB to ">=5.15" on all of them before returning. The sequence matters:
 * tables are created before their keys, indexes and foreign keys, and columns are added before the
 * UPDATEs that fill them and the CHECK constraints that restrict them. Nothing here runs SQL or
 * keeps state between calls.
 */
using MelveLin.DTO.Models.Updates;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Geral
{
    /// <summary>
    /// Static holder with no fields. Its only member returns a freshly built list, so a caller that
    /// edits one result cannot change what a later call returns.
    /// </summary>
    public static class ScriptsAtualizacaoGUID515
    {
        /// <summary>
        /// Takes no input and reads nothing outside itself, so the result depends only on the
        /// literals below. Entries are appended in the order they are meant to run, and
        /// List&lt;T&gt;.Add appends at the end, so that order is the order of the returned list.
        /// </summary>
        public static List<ScriptsGUIDModel> GetLista()
        {
            // Local to this call, so two calls give two independent lists. The list grows as
            // entries are added and is never shared with another call.
            List<ScriptsGUIDModel> dadosRetorno = new List<ScriptsGUIDModel>();
            // Arguments by position: SQL text, a GUID_ string, a dialect tag, two booleans and
            // version text. Across this list the first boolean is true on table, index, constraint
            // and DELETE statements and false on INSERT, UPDATE and COMMENT statements. The second
            // boolean is true only on some entries that drop an index, constraint or column; other
            // drops leave it false. MODIFY widens TITULO to twelve digits.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FIN_TITULO_RENEGOCIADO MODIFY TITULO NUMBER(12,0);", "GUID_BA8FF13E-343C-4618-8E08-FB14D48D005F", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VEI_CATEGORIA_VEICULO ADD ESPECIFICACAO NUMBER(2);", "GUID_15EF56C0-4351-48EB-AEA1-41E18136A384", "", true, false, ">=5.08"));
            // COMMENT ON COLUMN is Oracle syntax with no SQL Server form. Entries of this kind
            // therefore carry only the ORACLE tag and have no SQLSERVER partner. The quoted text
            // becomes the column's comment and changes no data.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN VEI_CATEGORIA_VEICULO.ESPECIFICACAO IS '01 -> Trucks/Bus  02 -> Cars/Vans'", "GUID_05D1A6D8-BFBB-4708-B7E1-51F052052133", "ORACLE", false, false, ">=5.08"));
            // Column list and VALUES line up by position: PROJETO gets 'P519', ISSUE the issue
            // code, EMPRESA_REVENDA and USUARIO get NULL, and MARCA, TIPO_MARCA, TIPO, ATIVO and
            // SITUACAO follow in that order.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PROJETOS (PROJETO, DESCRICAO, ISSUE, EMPRESA_REVENDA, USUARIO, MARCA, TIPO_MARCA, TIPO, ATIVO, SITUACAO)  VALUES ('P519', 'Agendamento Online – Novos Status - Novo Escopo', 'AUTO-27265', NULL, NULL, 'RENA', NULL, 'P', 'N', 'H');", "GUID_027765D2-9D5B-4DEA-8A0A-D6CC8957E63E", "", false, false, ">=5.08"));
            // This column and the two added right after it must exist before the GER_INTEGRA_DEPS
            // UPDATE below writes IDENTIFICADORHOMOLOGACAO and VERSAO. Without them that UPDATE
            // fails on an unknown column.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_INTEGRA_DEPS ADD IDENTIFICADORHOMOLOGACAO VARCHAR2(255);", "GUID_26E9A503-75D8-4791-BD7D-FB58DE4F5D9E", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_INTEGRA_DEPS ADD IDENTIFICADORPRODUCAO VARCHAR2(255);", "GUID_49C79026-30D0-4FA1-AC70-7514CD602E81", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_INTEGRA_DEPS ADD VERSAO VARCHAR2(6);", "GUID_C99EEC4E-918B-41B2-9F1D-AADFA58F6766", "", true, false, ">=5.08"));
            // Fills the connection settings only on rows whose VERSAO is still NULL, and sets
            // VERSAO to '2' in the same statement, so a repeat matches none of the rows it already
            // changed. A later UPDATE raises VERSAO from NULL or '2' to '3', so a row touched here
            // ends at '3'. The + operator joins the pieces, each starting with a space, into one
            // statement.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_INTEGRA_DEPS SET ENDPOINTHOMOLOGACAO = 'https://homologacao-portal.deps.com.br', " +
                " USUARIOHOMOLOGACAO = 'usuario.teste@portal.example', "+
                " SENHAHOMOLOGACAO = '<SENHA_HOMOLOGACAO>', "+
                " IDENTIFICADORHOMOLOGACAO = 'AAAAA', "+
                " ENDPOINTPRODUCAO  = 'https://api-portal.deps.com.br', "+
                " VERSAO = '2' WHERE VERSAO IS NULL;", 
                "GUID_274C41B6-FA8F-4E8A-9735-3C003FA16C75", "", false, false, ">=5.08"));
            // Both columns are added nullable and with no DEFAULT, so every existing row holds
            // NULL in them until other code writes a value.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_PARAMETRO ADD ULT_ENVIO_TEST_DRIVE DATE;", "GUID_89949C85-7305-4155-8EB3-188F6C2FA8A9", "", true, false, ">=5.08"));
            // NUMBER(6,0) holds whole numbers of up to six digits, so the largest interval this
            // column accepts is 999999.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_PARAMETRO ADD INTERVALO_TEST_DRIVE NUMBER(6,0);", "GUID_B168D64F-6101-41A7-AF11-13A49BB941C4", "", true, false, ">=5.08"));
            // Adds USUARIO_NOTIFIC_SOB as a number. Further down, its index and foreign key are
            // dropped, the column itself is dropped, and USUARIOS_NOTIFIC_SOB is added as text. On
            // a database that runs every entry in order, this column exists only between these
            // steps.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD USUARIO_NOTIFIC_SOB NUMBER(5,0);", "GUID_5B6B7146-FA15-4810-B409-E8A19AE419F5", "", true, false, ">=5.08"));
            // The index is created before the foreign key on the same column, under the name that
            // the later ORACLE and SQLSERVER DROP INDEX entries remove.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX VWBPAR_GERUSUSOB_FK_I ON VWB_PARAMETRO " +
                " (USUARIO_NOTIFIC_SOB);", "GUID_6ECF1599-F3C9-40FB-8852-4A4DA823B133", "", true, false, ">=5.08"));
            // Adding the key checks existing data: every non-null USUARIO_NOTIFIC_SOB must match a
            // GER_USUARIO.USUARIO. The column was just added and holds only NULLs, and foreign
            // keys skip NULLs, so the check passes.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD CONSTRAINT " +
                " VWBPAR_GERUSUSOB_FK FOREIGN KEY (USUARIO_NOTIFIC_SOB) " +
                " REFERENCES GER_USUARIO (USUARIO);", "GUID_DE7F6DAE-CC6B-4D28-AA9B-4AC46ECB8A08", "", true, false, ">=5.08"));
            // DEFAULT 'S' covers rows inserted later. The UPDATE that follows sets 'S' on any
            // existing row left NULL, so the CHECK added afterwards finds only 'S' in old rows.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO " +
                " ADD LEVAR_DES_NF_DESPESA_TITULO CHAR(1) DEFAULT 'S';", "GUID_B1D1AEF2-0496-48A3-AECC-4A54339A839E", "", true, false, ">=5.08"));
            // Runs after the ADD and before the CHECK constraint. Because of the IS NULL filter,
            // rows that already hold a value are left alone, so running it again changes nothing.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FIN_PARAMETRO SET LEVAR_DES_NF_DESPESA_TITULO = 'S' " +
                " WHERE LEVAR_DES_NF_DESPESA_TITULO IS NULL;", "GUID_6DC02D6C-C8DD-4BED-91BA-7483A760AA4B", "", false, false, ">=5.08"));
            // Documents the two accepted letters. The CHECK constraint in the next entry is what
            // enforces them.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FIN_PARAMETRO.LEVAR_DES_NF_DESPESA_TITULO IS " +
                " 'N -> Não  S -> Sim'", "GUID_459A7EFA-6A2A-4972-93A4-4C7E9BBEAE02", "ORACLE", false, false, ">=5.08"));
            // Restricts the column to 'N' or 'S'. A NULL still passes a CHECK, because the
            // condition is then unknown rather than false, so the constraint alone does not force
            // a value to be present.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONSTRAINT " +
                " FINPAR_LEVARDESPTITULO_CK CHECK (LEVAR_DES_NF_DESPESA_TITULO " +
                " IN ('N', 'S'));", "GUID_43EF420F-5236-4FBC-AA29-AFBCF3F19DD8", "", true, false, ">=5.08"));
            // FUNCAO is a literal: 935 here, with 936, 937 and 938 further down. Other tables in
            // this list take their keys from MAX()+1 subqueries instead. DES_FUNCAO text and
            // MODULOS are fixed strings.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_FUNCAO (FUNCAO, DES_FUNCAO, ATIVO, MODULOS) " +
                " VALUES (935, 'PERMITE CONFIRMAR DOCUMENTOS DO E-COMMERCE(DRABETIX) NA PROPOSTA DE VEÍCULOS (ABA NEGOCIAÇÕES)' " +
                " , 'S', 'VEÍCULOS');", "GUID_E8EA30DD-3A00-446E-8C3F-C2D8663CE3D5", "", false, false, ">=5.08"));
            // NUMBER(17,2) holds up to fifteen digits before the decimal point and two after, for
            // example 123456789012345.67. More decimals are rounded to two on storage.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CLIENTE ADD VAL_MINIMO_RETER_IRRF_CLI NUMBER(17,2);", "GUID_C4EEEDCC-F619-4662-9939-52A5F5B72F26", "", true, false, ">=5.08"));
            // Added here and documented in the next entry, then removed by a DROP COLUMN further
            // down. After the full list runs, only VAL_MINIMO_RETER_IRRF_CLI remains of this pair.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CLIENTE ADD USAR_ESTE_VLR_RETER_IRRF CHAR(1);", "GUID_0FE191EA-46F8-4443-9C8A-30E1677DE82E", "", true, false, ">=5.08"));
            // This comment is lost when the DROP COLUMN further down removes the column it
            // describes.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_CLIENTE.USAR_ESTE_VLR_RETER_IRRF IS 'S -> Sim  N -> Não'", 
                "GUID_3AA5DD7E-A494-4B21-8672-AE24FC8C3F5F", "ORACLE", false, false, ">=5.08"));
            // MODIFY changes the declared size of an existing column. Existing values must fit
            // NUMBER(9,0), that is at most nine whole digits, or the step fails.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE JUN_PEDIDO_CAPA MODIFY CODIGO_VENDEDOR_ALVODOR NUMBER(9,0);",
                "GUID_73817654-FBE1-4B31-B045-FF5075E97653", "", true, false, ">=5.08"));
            // Creates menu 620101 under 620100 before the GER_USUARIO_MENU UPDATE points rows at
            // it, so those rows refer to a menu that already exists. UTILIZA_MELVELIN is 'N' and
            // the program columns are NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, PROGRAMA, DIR_TRABALHO, PARAMETROS, " +
                " EXPORTAR_DADOS_LOGIN, TIPO_TELA, UTILIZA_MELVELIN)  VALUES (620101, 620100, 'Política de Alçadas', 'F', 'S', " +
                " NULL, NULL, NULL, NULL, NULL, 'N');", "GUID_431B2E94-F93C-4A27-A845-C025042A6982", "", false, false, ">=5.08"));
            // Must come before the DELETE from GER_USUARIO_MENU below. Moving the rows to 620101
            // first keeps each user's access. Reversing the two would delete those assignments
            // instead of moving them.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_USUARIO_MENU SET MENU = 620101 WHERE MENU = 62160;", "GUID_CE2AD357-8FA0-4579-A572-8A7B3F92F0D5", "", false, false, ">=5.08"));
            // The six DELETEs clear each listed table of rows for menu 62160. By the time
            // GER_USUARIO_MENU is reached, only rows the UPDATE above did not move are left to
            // remove there.
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM TOY_MENU_DE_PARA WHERE MENU = 62160;", "GUID_E934AA98-052F-44CF-88BE-55B841F53A60", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM GER_LOG_ACESSO_MENU WHERE MENU = 62160;", "GUID_9CE75D86-F75F-4566-A97F-68EEA94E2685", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM GER_AGENDAMENTO WHERE MENU = 62160;", "GUID_B5B2760E-8519-41BD-BFFF-437FC1F44BD9", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM GER_GRUPO_MENU WHERE MENU = 62160;", "GUID_B71D3862-BB11-4854-9CF4-8D7118CA929D", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM GER_USUARIO_MENU WHERE MENU = 62160;", "GUID_17355861-FAE9-48A6-AA95-3537A273F404", "", true, false, ">=5.08"));
            // GER_MENU is cleared last, after every table in this group that holds MENU = 62160,
            // so none of them still names the removed menu when its row goes.
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM GER_MENU WHERE MENU = 62160;", "GUID_B4D1D882-A5CE-4CBD-AF96-FADB8336B583", "", true, false, ">=5.08"));
            // The doubled backslashes are C# escapes: the SQL text receives single backslashes,
            // and DIR_TRABALHO stores the folder with its trailing separator. TIPO_TELA is 'O' and
            // UTILIZA_MELVELIN is NULL here.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, PROGRAMA, DIR_TRABALHO, PARAMETROS, EXPORTAR_DADOS_LOGIN, TIPO_TELA, UTILIZA_MELVELIN) " +
                " VALUES (99217, 99200, 'Consulta Veículos via VMF', 'F', 'S', NULL, 'C:\\TEMP\\RELATORIOS\\', NULL, NULL, 'O', NULL);", 
                "GUID_AEE20555-AF8E-41DA-93AC-E229345F152C", "", false, false, ">=5.08"));
            // Creates the table with no key. The primary key, index and foreign key follow as
            // separate steps, and all of them come before the first INSERT into this table further
            // down.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE GER_DOC_SISTEMA (ID NUMBER(12, 0) NOT NULL, DESCRICAO VARCHAR2(200) NOT NULL, " +
                " TIPO CHAR(1) NOT NULL, URL VARCHAR2(200), MENU NUMBER(6, 0), CONTEXTO VARCHAR2(100));", 
                "GUID_6F6099BA-9D83-4BAE-B196-76BDDDA8921A", "", true, false, ">=5.08"));
            // With this key in place, an INSERT that computed an ID already in the table would
            // fail instead of storing the same ID twice.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_DOC_SISTEMA " +
                " ADD CONSTRAINT GERDOCSIS_PK PRIMARY KEY (ID);", "GUID_ECC7D9C9-4406-4A55-BBE5-3EB8E493CD2B", "", true, false, ">=5.08"));
            // The index on MENU is created before the foreign key that uses the same column, the
            // same order used for every key in this list.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX GERDOCSIS_GERMEN_FK_I ON GER_DOC_SISTEMA " +
                " (MENU);", "GUID_83310120-828C-4D61-A4FB-E5A1B55CAEB2", "", true, false, ">=5.08"));
            // From here on, every non-null MENU written to GER_DOC_SISTEMA must exist in GER_MENU.
            // The documentation rows below therefore need their menu numbers present when they
            // run, or their INSERT fails.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_DOC_SISTEMA ADD CONSTRAINT " +
               " GERDOCSIS_GERMEN_FK FOREIGN KEY (MENU) REFERENCES GER_MENU (MENU);", 
               "GUID_E75CCE01-94CF-432A-B7C0-5DA52C034C5C", "", true, false, ">=5.08"));
            // TIMESTAMP keeps the time of day with fractional seconds, unlike the DATE columns
            // added elsewhere in this list.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_ECOMMERCE_STATUS ADD EXTRACTION_DATE TIMESTAMP;",
                "GUID_BCA5A9E1-41BC-475A-B025-CC7459D2EDED", "", true, false, ">=5.08"));
            // The + joins the two pieces into one quoted literal, so the stored comment is a
            // single line.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_ECOMMERCE_STATUS.EXTRACTION_DATE IS " +
                " 'Data e hora em que a Plataforma de E-commerce enviou o status do pedido'", 
                "GUID_8E95B064-26AA-46FB-8B99-ED94E05922B0", "ORACLE", false, false, ">=5.08"));
            // Same steps as the other flag columns: add with DEFAULT 'N', then fill NULLs with
            // 'N'. Here only a COMMENT follows and no CHECK constraint is added, so other letters
            // stay possible.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FIN_ORIGEM ADD TRIBUTO CHAR(1) DEFAULT 'N';", "GUID_84ED2B2A-9565-4011-A186-D3B6DD1F63CA", "", true, false, ">=5.08"));
            // Runs before the comment entry and changes only rows left NULL by the ADD.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FIN_ORIGEM SET TRIBUTO = 'N' WHERE TRIBUTO IS NULL;", "GUID_06FB7F1E-C68C-4281-A9D8-E0FAF72E3E4D", "", false, false, ">=5.08"));
            // The + operator joins the pieces into one SQL string literal with no line break, so
            // both descriptions end up on one line of comment text.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FIN_ORIGEM.TRIBUTO IS" +
                " 'S -> Origem representa um tributo no EFD-REINF" +
                " N -> Origem não representa um tributo no EFD-REINF'", 
                "GUID_E604E8EB-512B-489A-BD06-22F184009444", "ORACLE", false, false, ">=5.08"));
            // MODIFY sets CODIGO_AVALISTA to eight whole digits. Stored values with more digits
            // would make this step fail.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FIN_TITULO MODIFY CODIGO_AVALISTA NUMBER(8, 0);", "GUID_703FAA87-90B1-4738-AAB8-A13C7183AC5B", "", true, false, ">=5.08"));
            // Removes the column added earlier in this list, together with its data and its
            // comment.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CLIENTE DROP COLUMN USAR_ESTE_VLR_RETER_IRRF;", "GUID_36C5229B-C9F3-4EA7-927A-D5CEA68F558B", "", true, false, ">=5.08"));
            // A nullable text column of up to 30 characters with no default, so existing rows read
            // NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE OFI_MAODEOBRA ADD SCA_DES_SERIE VARCHAR2(30);", "GUID_B66CE31A-73F4-4C81-944D-94111BB09537", "", true, false, ">=5.08"));
            // The column list orders MARCA before EMPRESA_REVENDA, unlike the earlier GER_PROJETOS
            // insert. Values bind by the listed names, so both statements fill the same columns
            // correctly.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PROJETOS (PROJETO, DESCRICAO, ISSUE, MARCA, TIPO_MARCA, TIPO, ATIVO, SITUACAO, EMPRESA_REVENDA, USUARIO) " +
                " VALUES ('P671', '(RENNOTIA) P671 [DEZ] - Alterar padrões do DIMS - Desenvolvimento', 'AUTO-42072', 'RENNOTIA', 'C', 'F', 'S', 'L', NULL, NULL);", "GUID_FE84F7B3-D46E-4741-902B-00117B78F2BC", "", false, false, ">=5.08"));
            // The four *_HOMO columns must exist before the UPDATE below writes them. The other
            // API_AUTOSERVICE_* columns it sets are not added by any entry here and are expected
            // to exist already.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_URL_HOMO VARCHAR2(200);", "GUID_8213BFBF-764D-4FE6-B696-73E7ED947F78", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_TOKEN_HOMO VARCHAR2(200);", "GUID_8E3B9923-BDE7-4EFB-BAD3-25E0D99910BC", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_SECRET_HOMO VARCHAR2(100);", "GUID_3C748664-5EB9-4959-A5EE-E41ECFB009D1", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_CLIENT_HOMO VARCHAR2(100);", "GUID_E758606A-2AD0-4129-93A4-DA193197A48B", "", true, false, ">=5.08"));
            // The EXISTS subquery limits the change to VWB_PARAMETRO rows whose EMPRESA and
            // REVENDA match a GER_REVENDA row carrying the MARCA literal. Rows for other
            // EMPRESA/REVENDA pairs keep their values. There is no IS NULL filter, so a repeat run
            // writes the same literals again over whatever is there.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE VWB_PARAMETRO SET API_AUTOSERVICE_URL_HOMO = 'http://hml-eapi-samip-autoservice.us-e2.cloudhub.io/v1/', " +
                " API_AUTOSERVICE_URL = 'https://api.samip.vw.com.br/eapi-samip-dms-autoservice/v1/', " +
                " API_AUTOSERVICE_TOKEN_HOMO = 'https://idp-qa.vw.com.br/realms/kums-mfa/protocol/openid-connect/token', " +
                " API_AUTOSERVICE_TOKEN = 'https://idp.vw.com.br/realms/cESB-D05-SAMIP-PS/protocol/openid-connect/token', " +
                " API_AUTOSERVICE_HOMOLOGACAO = 'N', " +
                " API_AUTOSERVICE_SECRET_ID = '<API_AUTOSERVICE_SECRET_ID>', " +
                " API_AUTOSERVICE_CLIENT_ID = '<API_AUTOSERVICE_CLIENT_ID>', " +
                " API_AUTOSERVICE_SECRET_HOMO = '<API_AUTOSERVICE_SECRET_HOMO>', " +
                " API_AUTOSERVICE_CLIENT_HOMO = '<API_AUTOSERVICE_CLIENT_HOMO>' " +
                "WHERE EXISTS (SELECT 1 FROM GER_REVENDA WHERE GER_REVENDA.EMPRESA = VWB_PARAMETRO.EMPRESA " +
                " AND GER_REVENDA.REVENDA = VWB_PARAMETRO.REVENDA AND GER_REVENDA.MARCA = 'VW');",
                "GUID_6EB88606-2DCE-4DAC-BB9C-9D9D06B1002F", "", false, false, ">=5.08"));
            // Adds the flag, backfills NULLs, documents it and only then adds the CHECK. This is
            // the same four-step sequence used for the other S/N flags in this list.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE JUN_PARAMETRO ADD PEDIDO_DETALHADO CHAR(1) DEFAULT 'N';", "GUID_0C2F51D6-64D4-44DB-B5F0-08C2AFFC303C", "", true, false, ">=5.08"));
            // The IS NULL filter leaves any row that already has a value untouched.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE JUN_PARAMETRO SET PEDIDO_DETALHADO = 'N' WHERE PEDIDO_DETALHADO IS NULL;", "GUID_1EACB8A1-14B9-4C93-8B85-0BFEF67C26A0", "", false, false, ">=5.08"));
            // Documents the letters. The CHECK in the next entry is what restricts them.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN JUN_PARAMETRO.PEDIDO_DETALHADO IS 'N -> Não  S -> Sim'", "GUID_8A5F4714-E89D-468C-B732-83E4B6B3FABC", "ORACLE", false, false, ">=5.08"));
            // Added after the backfill, so every existing row already holds 'N' when the
            // constraint is validated.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE JUN_PARAMETRO ADD CONSTRAINT JUNPAR_PEDDET_CK CHECK (PEDIDO_DETALHADO IN ('S', 'N'));", "GUID_31740D6B-647E-4DB5-88A5-F3E2497DC5D0", "", true, false, ">=5.08"));
            // Registers GER_MENSAGEM for cleanup keyed on the date column DTA_MENSAGEM. The next
            // entry names it as TABELA_PAI, so this parent row is inserted first.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PROCESSO_LIMPEZA (TABELA, TABELA_PAI, ACAO, CAMPO_EMPRESA, CAMPO_REVENDA, " +
                " CAMPO_DATA,CAMPO_NUMERADOR)  VALUES ('GER_MENSAGEM', NULL, 'E', NULL, NULL, 'DTA_MENSAGEM', NULL);", "GUID_D7098804-BC0A-4894-8AD5-58C171DD1588", "", false, false, ">=5.08"));
            // Child entry: it has no date column and uses PROPOSTA as CAMPO_NUMERADOR, with
            // GER_MENSAGEM as its TABELA_PAI.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PROCESSO_LIMPEZA (TABELA, TABELA_PAI, ACAO, CAMPO_EMPRESA, CAMPO_REVENDA, CAMPO_DATA, CAMPO_NUMERADOR)  VALUES ('VEI_MENSAGEM_PROPOSTA', 'GER_MENSAGEM', 'E', NULL, NULL, NULL, 'PROPOSTA');", "GUID_62C14344-0543-4254-80F1-5E94FF994830", "", false, false, ">=5.08"));
            // Oracle and SQL Server spell DROP INDEX differently. SQL Server needs the table after
            // ON, so the two statements come as a pair distinguished by the dialect tag.
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX VWBPAR_GERUSUSOB_FK_I;", "GUID_26F1F99B-8F67-4554-8743-3624508DE814", "ORACLE", true, true, ">=5.08"));
            // SQL Server form of the previous entry, with the table named after ON.
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX VWBPAR_GERUSUSOB_FK_I ON VWB_PARAMETRO;", "GUID_C027B98A-CE86-4FDF-803E-673740D3C6FB", "SQLSERVER", true, true, ">=5.08"));
            // Dropped after the index and before the column. With both gone, DROP COLUMN has
            // nothing left that depends on it.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO DROP CONSTRAINT VWBPAR_GERUSUSOB_FK;", "GUID_4A8024C0-0556-4CE8-B39A-0BF2A6670FA2", "", true, true, ">=5.08"));
            // Removes the numeric column and any values in it. The text column added next takes a
            // different name, USUARIOS_NOTIFIC_SOB.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO DROP COLUMN USUARIO_NOTIFIC_SOB;", "GUID_3D032B5C-8AD9-400D-83EA-A0ADBAFD405B", "", true, true, ">=5.08"));
            // The new column is text of up to 100 characters with no foreign key to GER_USUARIO,
            // so its values are not checked against that table.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD USUARIOS_NOTIFIC_SOB VARCHAR2(100);", "GUID_2A762078-1733-4220-96B8-BC5BEC354473", "", true, false, ">=5.08"));
            // Adds one counter row, starting at PROXIMO_NUMERO 1, for each GER_REVENDA row with
            // the MARCA literal that has no 'NRO_SG' counter for 'VWB_SG_CAPA' yet. The NOT EXISTS
            // subquery makes a repeat add nothing: a pair that got its row on the first run is
            // skipped.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_NUMERADOR (EMPRESA, REVENDA, NUMERADOR, TABELA, PROXIMO_NUMERO) " +
                "(SELECT EMPRESA, REVENDA, 'NRO_SG', 'VWB_SG_CAPA', 1 " +
                "  FROM GER_REVENDA WHERE MARCA = 'VW' " +
                "AND NOT EXISTS " +
                "(SELECT EMPRESA " +
                "                FROM GER_NUMERADOR " +
                "                WHERE EMPRESA = GER_REVENDA.EMPRESA " +
                "                AND   REVENDA = GER_REVENDA.REVENDA " +
                "                AND   NUMERADOR = 'NRO_SG' " +
                "                AND   TABELA = 'VWB_SG_CAPA'));", "GUID_643E22F3-7ECE-4F3E-80CC-CBEDE7819993", "", false, false, ">=5.08"));
            // Inserts menu 40275 under 40100 with only the listed columns. Columns left out take
            // their defaults or NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA,UTILIZA_MELVELIN) " +
                "  VALUES (40275, 40100, 'Parametriza Datamart Beltaro', 'F', 'S', 'O','N');", "GUID_8670BDD3-8590-4A4D-9DD8-39EB225B1506", "", false, false, ">=5.08"));
            // Documents the allowed codes on an existing column of FAT_DADO_ADICIONAL. The pieces
            // are joined with leading spaces, so the stored text is one line. No CHECK constraint
            // is added for these codes.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_DADO_ADICIONAL.INDICADOR_ORIGEM_PROCESSO IS " +
                "'0 -> SEFAZ 1 -> Justiça Federal" +
                " 2 -> Justiça Estadual 3 -> Secex/RFB" +
                " 4 -> CONFAZ 9 -> Outro'", "GUID_F0885016-F968-4081-B8AA-71994130FA02", "ORACLE", false, false, ">=5.08"));
            // Documents the codes for TIPO_ATO_CONCESSORIO. Like the entry above, it only sets
            // comment text.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_DADO_ADICIONAL.TIPO_ATO_CONCESSORIO IS " +
                " '08 -> Termo de Acordo 10 -> Regime Especial 12 -> Autorização específica 14 -> Ajuste SINIEF 15 -> Convênio ICMS'", "GUID_164A4E0B-66BD-48BA-BAE7-D261F8B6F613", "ORACLE", false, false, ">=5.08"));
            // VARCHAR2(14) holds fourteen characters and the next column VARCHAR2(2) two. Longer
            // values are rejected by the database.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_DADO_ADICIONAL ADD CNPJ_PAG VARCHAR2(14);",
                "GUID_CB84DDA3-8ED1-46E7-9FDE-A9B61B5CBE56", "", true, false, ">=5.08"));
            // Nullable with no default, so existing rows read NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_DADO_ADICIONAL ADD UF_PAG VARCHAR2(2);",
                "GUID_D6A7AD3B-8287-4047-BF35-16372CC13124", "", true, false, ">=5.08"));
            // The ID comes from COALESCE(MAX(ID)+1, 1). On an empty table MAX gives NULL, NULL+1
            // stays NULL, and COALESCE yields 1. With IDs 1 to 4 present the next is 5. Each entry
            // reads MAX again, so the IDs follow list order as long as entries run one after
            // another.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES" +
                " (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D'," +
                " 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60823, 'MelveLinPrincipal');",
                "GUID_D6A0FDAC-4933-4BFC-A6A5-8239B908FAD3", "", false, false, ">=5.08"));
            // Same statement shape with menu 60822. The ID is recomputed from the current maximum
            // when it runs.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60822, 'MelveLinPrincipal');", "GUID_19248608-1BD4-4B3E-BAFA-47D5970B2B0F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60823, 'MelveLinPrincipal');", "GUID_A62E39A5-4C8A-4E27-9F19-3944FA27CC7D", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60824, 'MelveLinPrincipal');", "GUID_3B81A877-F746-4D71-B2C3-4968078FC9F4", "", false, false, ">=5.08"));
            // TIPO is 'D' or 'V' across these rows. The column is CHAR(1) NOT NULL with no CHECK,
            // so only these inserts keep it to those two letters.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'V', 'https://www.youtube.com/watch?v=PZ_Ulwa9VJo&feature=youtu.be', 60824, 'MelveLinPrincipal');", "GUID_2C7C1045-5BAD-43E2-B225-CE43D75EC7F4", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60825, 'MelveLinPrincipal');", "GUID_FB2EC0D4-FB44-4246-B21E-C6BCB398FBB3", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60826, 'MelveLinPrincipal');", "GUID_2368510A-4556-4DA2-8136-6C5CBACC63BD", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60827, 'MelveLinPrincipal');", "GUID_A339A43E-74EB-4003-B410-6AF89C59432C", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60828, 'MelveLinPrincipal');", "GUID_F9D092BD-6D6E-472E-9C41-962312D33AF1", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60829, 'MelveLinPrincipal');", "GUID_130830E7-066E-4402-BCB9-9067F61DB13D", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60830, 'MelveLinPrincipal');", "GUID_A68E1735-E985-43A3-8B8A-6A54A9392C3D", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60831, 'MelveLinPrincipal');", "GUID_82DB5C6E-5551-40F0-839F-A72C59727D92", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada', 'D', 'https://wiki.example/pages/viewpage.action?pageId=320620357', 60832, 'MelveLinPrincipal');", "GUID_AB815524-6AE6-47E6-899B-37C09A946924", "", false, false, ">=5.08"));
            // Several menus receive more than one row, one per document or video. Nothing in the
            // table limits MENU to a single row.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Conta Digital Integrada - Consentimento', 'V', 'https://www.youtube.com/watch?v=XY4oit98Qeo&feature=youtu.be', 60823, 'MelveLinPrincipal');", "GUID_57F0A2AF-E5E2-46CC-8FC6-F93FBD4DD99F", "", false, false, ">=5.08"));
            // Menu 60911 gets a 'V' row here and a 'D' row next, each with its own MAX(ID)+1
            // value.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Renegociação Financeira', 'V', 'https://youtu.be/U9ODH4C_4Dw', 60911, 'MelveLinPrincipal');", "GUID_24CD8329-A462-4AD7-8FE9-78CEDD5AA198", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Renegociação Financeira', 'D', 'https://wiki.example/pages/viewpage.action?pageId=367017140', 60911, 'MelveLinPrincipal');", "GUID_B13C83EE-F3B0-47DF-854A-AF9A5B86F081", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Renegociação Financeira', 'D', 'https://wiki.example/pages/viewpage.action?pageId=367017140', 60912, 'MelveLinPrincipal');", "GUID_85D9A96C-DC79-47AD-80F9-E34ECE781511", "", false, false, ">=5.08"));
            // Menus 60841 and 60842 each receive one row pointing to the same link.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'GNRE', 'D', 'https://wiki.example/pages/viewpage.action?pageId=326609339', 60841, 'MelveLinPrincipal');", "GUID_24137C9A-CCED-4788-871F-0843F784A2E9", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'GNRE', 'D', 'https://wiki.example/pages/viewpage.action?pageId=326609339', 60842, 'MelveLinPrincipal');", "GUID_6393A5CC-EC1B-456B-9E65-DC9346E48F5B", "", false, false, ">=5.08"));
            // Menus 60811 to 60813 each get a 'V' row in this group and a 'D' row in the next
            // group.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'RAIO-X', 'V', 'https://www.youtube.com/watch?v=L-jhrtmHl4k', 60811, 'MelveLinPrincipal');", "GUID_65DBE157-1000-46C3-9CCC-C3E0C0511987", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'RAIO-X', 'V', 'https://www.youtube.com/watch?v=L-jhrtmHl4k', 60812, 'MelveLinPrincipal');", "GUID_0A74F42F-5B13-4159-82ED-FD065268CFA3", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'RAIO-X', 'V', 'https://www.youtube.com/watch?v=L-jhrtmHl4k', 60813, 'MelveLinPrincipal');", "GUID_75CD7E28-BB7A-4364-AB52-4DC7245E80DF", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'RAIO-X', 'D', 'https://wiki.example/pages/viewpage.action?pageId=329114056', 60811, 'MelveLinPrincipal');", "GUID_711ECFF9-2F23-42ED-B93B-FA3F2D62A4CD", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'RAIO-X', 'D', 'https://wiki.example/pages/viewpage.action?pageId=329114056', 60812, 'MelveLinPrincipal');", "GUID_D0BD4F12-DAB8-498A-917C-CE5F42311BE0", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'RAIO-X', 'D', 'https://wiki.example/pages/viewpage.action?pageId=329114056', 60813, 'MelveLinPrincipal');", "GUID_D62A458D-33B0-4302-A1DF-95E2EB9B1A39", "", false, false, ">=5.08"));
            // Rows for one menu need not be adjacent: 60851 gets two rows, separated by the entry
            // for 60852.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'MEIOS PAGAMENTO - POS CONNECT', 'D', 'https://wiki.example/pages/viewpage.action?pageId=428096304', 60851, 'MelveLinPrincipal');", "GUID_68D745B5-5FE6-46D8-9C6A-3FCF3286DFD0", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'MEIOS PAGAMENTO - POS CONNECT', 'D', 'https://wiki.example/pages/viewpage.action?pageId=428096304', 60852, 'MelveLinPrincipal');", "GUID_5B140280-EB7E-44D5-8E36-E6719ED62EC7", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'MEIOS PAGAMENTO - POS CONNECT', 'V', 'https://youtu.be/GfIph-wI_Ow', 60851, 'MelveLinPrincipal');", "GUID_30AD9875-6F04-4F1A-8844-74362E437135", "", false, false, ">=5.08"));
            // The same document is linked to eight menu numbers, one INSERT each. Because of the
            // foreign key on MENU, every one of those numbers must exist in GER_MENU.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84110, 'MelveLinPrincipal');", "GUID_D3221F59-9898-4DB7-9298-FBF3B5C4530D", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84140, 'MelveLinPrincipal');", "GUID_2D95A7EE-22F4-41AD-B6AB-90DF5A925251", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84150, 'MelveLinPrincipal');", "GUID_454D381D-6B64-4537-971E-A30C74816C9B", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84155, 'MelveLinPrincipal');", "GUID_1DF352A5-66AF-451D-81C3-C73AECE1D07A", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84210, 'MelveLinPrincipal');", "GUID_53F38C93-FA05-4414-9D4B-B54823F84C96", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84230, 'MelveLinPrincipal');", "GUID_2C125DA7-E167-4C23-B34E-0E60A1075330", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84250, 'MelveLinPrincipal');", "GUID_03C07172-8C97-46F6-9FA1-682755304C6C", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84260, 'MelveLinPrincipal');", "GUID_F60CCC23-D932-47D0-B063-A77C34D0DC22", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Inventário de Peças', 'D', 'https://wiki.example/pages/viewpage.action?pageId=96908851', 84290, 'MelveLinPrincipal');", "GUID_9C6237D4-5DF1-4890-A3F4-B2B2418D698E", "", false, false, ">=5.08"));
            // Menu 99215 collects six rows of both types, each computing its own ID from the
            // current maximum.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Manual Renave Zero', 'D', 'https://wiki.example/pages/viewpage.action?pageId=326601097', 99215, 'MelveLinPrincipal');", "GUID_9802F163-F6BC-4915-8645-E4C2B1DDE765", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Manual Renave Zero / Venda Direta', 'D', 'https://wiki.example/pages/viewpage.action?pageId=359086867', 99215, 'MelveLinPrincipal');", "GUID_A53A132B-11F7-491B-A55F-C3D17D665DB7", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Rejeição Veículo Renave', 'V', 'https://www.youtube.com/watch?v=66rcfyO_DT8', 99215, 'MelveLinPrincipal');", "GUID_647FABD9-8633-4336-87F1-5A3191E1E7E1", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Entrada Renave Zero', 'V', 'https://www.youtube.com/watch?v=KVXEGmbSSa8', 99215, 'MelveLinPrincipal');", "GUID_3F19B943-04E7-4A19-B047-39B0DCE5E0F6", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Processo Aprovação Renave Zero', 'V', 'https://www.youtube.com/watch?v=jY3ne-dc-E4', 99215, 'MelveLinPrincipal');", "GUID_3C6F4F5C-C26C-45AD-A7AD-87706A8FD657", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_DOC_SISTEMA (ID, DESCRICAO, TIPO, URL, MENU, CONTEXTO) VALUES (COALESCE((SELECT MAX(ID)+1 FROM GER_DOC_SISTEMA), 1), 'Autorização Transferência Renave Zero', 'V', 'https://www.youtube.com/watch?v=-dMowLSPF3E', 99215, 'MelveLinPrincipal');", "GUID_604DD44B-334A-46CC-940E-1D8928C89631", "", false, false, ">=5.08"));
            // Adds the flag with DEFAULT 'N'. The entries that follow backfill NULLs, document it
            // and constrain it, in that order.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_PARAMETRO ADD GERAR_CONTATO_SEM_ESTOQUE CHAR (1) DEFAULT 'N';", "GUID_58B3EBA7-3B78-4DA0-AA19-301DCAA004F8", "", true, false, ">=5.08"));
            // Leaves alone any row that already has a value, so only rows the ADD left NULL
            // change.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE PEC_PARAMETRO SET GERAR_CONTATO_SEM_ESTOQUE = 'N' WHERE GERAR_CONTATO_SEM_ESTOQUE IS NULL;", "GUID_C215553D-7120-4003-97FF-63B78045CE8C", "", false, false, ">=5.08"));
            // The two joined pieces give a single comment line.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN PEC_PARAMETRO.GERAR_CONTATO_SEM_ESTOQUE IS " +
                                                  " 'N -> Não S -> Sim'", "GUID_DAAB80D5-043B-454F-9328-444DAD63910E", "ORACLE", false, false, ">=5.08"));
            // Added after the backfill above, so existing rows already hold 'N' when the
            // constraint is validated.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_PARAMETRO ADD CONSTRAINT " +
                                                  "  PECPAR_GERCONTSEMESTOQUE_CK CHECK (GERAR_CONTATO_SEM_ESTOQUE IN ('N', 'S'));", "GUID_219BE7FD-5AB8-4379-969D-CA679FCF8365", "", true, false, ">=5.08"));
            // Each of these UPDATEs targets one SEQUENCIA. If that row is absent, the statement
            // changes nothing and raises no error.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET DESCRICAO_CAMPO = 'Valor do ISSQN' WHERE SEQUENCIA = 17;", "GUID_10DF5C02-23A9-4842-B6E7-664913003E21", "", false, false, ">=5.08"));
            // Unlike its neighbours, this one sets NOME_CAMPO_FMS rather than DESCRICAO_CAMPO.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET NOME_CAMPO_FMS = 'VAL_DESCONTO_IRRF' WHERE SEQUENCIA = 38;", "GUID_4B83B56A-035D-4505-93F6-A5E5DDAE271F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET DESCRICAO_CAMPO = 'Valor do ICMS do Frete' WHERE SEQUENCIA = 56;", "GUID_772EEF83-27FE-4892-BAF5-FCBAF02DA64F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET DESCRICAO_CAMPO = 'Valor ICMS Seguro' WHERE SEQUENCIA = 60;", "GUID_0D81C00C-B77E-4F7A-BC6E-B5CD8AFDA67C", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET DESCRICAO_CAMPO = 'Valor ICMS Outros Seguro' WHERE SEQUENCIA = 61;", "GUID_6BBAC6AA-97C4-44B9-B619-A817CDC68347", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET DESCRICAO_CAMPO = 'Valor ICMS Isento Seguro' WHERE SEQUENCIA = 62;", "GUID_CFE04C2B-74A6-4E5E-832F-F856E934CA6A", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET DESCRICAO_CAMPO = 'Valor Contribuição' WHERE SEQUENCIA = 78;", "GUID_94B44D38-300E-4BB3-AB48-9FB12E909AB4", "", false, false, ">=5.08"));
            // Inserts SEQUENCIA 152 with the FMC and FMS names and NULL for the other three. An
            // UPDATE further down fills NOME_CAMPO_FMV on this row, so that UPDATE has an effect
            // only once this INSERT has run.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('152','Base do IRRF','BASE_DESCONTO_IRRF',NULL,NULL,NULL,'BASE_DESCONTO_IRRF');", "GUID_AF515F5E-C274-4DE0-85F2-2548EAAB3B57", "", false, false, ">=5.08"));
            // VARCHAR2(3) fits each code listed in the comment that follows: IR, PCC, PAD and SEM.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE EFD_INFOPGTO ADD TRIBUTO VARCHAR2(3);", "GUID_323680C2-CC63-425D-A690-37246AEBC4E2", "", true, false, ">=5.08"));
            // The quoted codes document the column. No CHECK constraint on TRIBUTO is added in
            // this list.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN EFD_INFOPGTO.TRIBUTO IS 'IR -> IMPOSTO DE RENDA PCC -> PIS/PASEP COFINS CSLL PAD -> PCC PAGO COM ADIANTAMENTO SEM -> SEM RETENÇÃO'",
                "GUID_4930DD4F-35BF-40AE-8B25-71F781991723", "ORACLE", false, false, ">=5.08"));
            // AND binds before OR, so the filter reads: VLRIR = 0; or VLRIR IS NULL with
            // VLRBASEAGREG not null; or VLRBASECSLL, VLRBASECOFINS or VLRBASEPP not null. Each 'IS
            // NOT NULL OR > 0' pair is true whenever the value is not null. Example: VLRIR 500
            // with a CSLL base of 100 matches here.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE EFD_INFOPGTO SET TRIBUTO = 'PCC' WHERE VLRIR = 0 OR VLRIR IS NULL AND " +
                " (VLRBASEAGREG IS NOT NULL OR VLRBASEAGREG > 0) OR (VLRBASECSLL IS NOT NULL OR VLRBASECSLL > 0) OR " +
                " (VLRBASECOFINS IS NOT NULL OR VLRBASECOFINS > 0) OR (VLRBASEPP IS NOT NULL OR VLRBASEPP > 0);",
                "GUID_6FB9FCE0-A8CA-400F-95E8-DF6119A29EC7", "", false, false, ">=5.08"));
            // Runs after the 'PCC' update, so any row with VLRIR above zero ends as 'IR', even one
            // set to 'PCC' above. Swapping the two lines changes the result.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE EFD_INFOPGTO SET TRIBUTO = 'IR' WHERE VLRIR > 0;",
                "GUID_C78D0369-FBBD-49BC-99D7-62197D2D2ED4", "", false, false, ">=5.08"));
            // Runs last of the three, so it touches only rows neither earlier UPDATE matched.
            // Example: VLRIR NULL with all four base columns NULL matches neither filter and ends
            // as 'SEM'.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE EFD_INFOPGTO SET TRIBUTO = 'SEM' WHERE TRIBUTO IS NULL;", "GUID_FF7DE09B-CFF6-4D1C-A222-F821853C2D49", "", false, false, ">=5.08"));
            // FUNCAO 936 in the FINANCEIRO module. As with the other GER_FUNCAO rows, the number
            // is a literal.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_FUNCAO (FUNCAO, DES_FUNCAO, ATIVO, MODULOS) " +
                " VALUES (936, 'Permite Baixa de TÃ\u00ADtulos CP sem Registro Empenho', 'S', 'FINANCEIRO');",
                "GUID_D95DF54A-8E68-4D08-B90A-BA9A3425BAEF", "", false, false, ">=5.08"));
            // Parent menu 18442 is inserted before 18500, which names it as MENU_PAI.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                "  VALUES (18442, 10000, 'Mobile', 'F', 'S', 'O');", "GUID_8C69DE99-D813-4E42-89E9-80067D4C487A", "", false, false, ">=5.08"));
            // Depends on the 18442 row inserted just above as its parent.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                "  VALUES (18500, 18442, 'Gerenciador de Licenças', 'F', 'S', 'O');", "GUID_3CB89C51-1852-4C3D-ABB9-FE516DC19181", "", false, false, ">=5.08"));
            // Created without a key. Its primary key, index and both foreign keys come later in
            // the list, after the checklist fixes.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE MOB_SOLICITACAO_MIDIA (ID_ARQUIVO NUMBER(12, 0) NOT NULL, EMPRESA NUMBER(6, 0) NOT NULL, REVENDA NUMBER(2, 0) NOT NULL, CONTATO NUMBER(10, 0) NOT NULL, NRO_SOLICITACAO NUMBER(5, 0) NOT NULL);",
                "GUID_99E53865-6992-4480-853D-C4A93FCE9383", "", true, false, ">=5.08"));
            // The primary key is dropped first so that repeated IDs can be cleaned out. The same
            // constraint is added back after the DELETEs and the MARCA change.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_MOB_CHECKLIST_CQ DROP CONSTRAINT VWBMOBCHECQ_PK;", "GUID_65D885E8-C5EE-4067-9B5F-B591A6387CCF", "", true, false, ">=5.08"));
            // Oracle-only. Removes the index named like the dropped key before that key is created
            // again further down.
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX VWBMOBCHECQ_PK;", "GUID_7B1C30BF-80A6-4559-8C94-C25977C5AFDD", "ORACLE", true, true, ">=5.08"));
            // A nullable text column of up to 15 characters on MOB_LICENCA, with no default.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_LICENCA ADD CODIGO_SEGURANCA VARCHAR2(15);", "GUID_141FF7CA-F1D6-495A-AB88-046C3056470E", "", true, false, ">=5.08"));
            // SQL Server form. The subquery counts the rows sharing the current row's ID and
            // matches when there is more than one, so every copy of a repeated ID is deleted
            // unless its MARCA equals the literal. A NULL MARCA makes the <> test unknown, so such
            // rows are kept. Example: three rows with ID 7, one carrying the literal: the two
            // others go.
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM VWB_MOB_CHECKLIST_CQ WHERE EXISTS (SELECT TOP 1 1 FROM VWB_MOB_CHECKLIST_CQ B WHERE VWB_MOB_CHECKLIST_CQ.ID = B.ID GROUP BY ID HAVING COUNT(B.ID) > 1) AND MARCA <> 'VW';", "GUID_E6BD899B-C5FC-42C8-98C1-A2DBA5ACECE4", "SQLSERVER", true, false, ">=5.08"));
            // The Oracle form of the same delete, without the TOP row limit. The primary key
            // re-added below fails if duplicate IDs remain.
            dadosRetorno.Add(new ScriptsGUIDModel("DELETE FROM VWB_MOB_CHECKLIST_CQ WHERE EXISTS " +
                                                  " (SELECT 1 FROM VWB_MOB_CHECKLIST_CQ B " +
                                                  " WHERE VWB_MOB_CHECKLIST_CQ.ID = B.ID GROUP BY ID HAVING COUNT(B.ID) > 1) " +
                                                  " AND MARCA <> 'VW';", "GUID_9620EB74-8935-40D3-90E7-2D401C6DFCF1", "ORACLE", true, false, ">=5.08"));
            // Oracle MODIFY restating the type. The SQL Server entry uses a shorter form. Both
            // make MARCA nullable after the DELETEs have already filtered on it.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_MOB_CHECKLIST_CQ MODIFY MARCA VARCHAR2(4) NULL;", "GUID_45324122-A052-4F46-8E10-26D1EE1D8A4A", "ORACLE", true, false, ">=5.08"));
            // SQL Server partner of the entry above. Only one of the two tags fits a given engine.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_MOB_CHECKLIST_CQ MODIFY MARCA NULL;", "GUID_BCBDF502-D2DD-49C1-8D68-8818068CAECA", "SQLSERVER", true, false, ">=5.08"));
            // MOB_SOLICITACAO_MIDIA gets its key here, well after the table was created.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_SOLICITACAO_MIDIA " +
                                                  " ADD CONSTRAINT MOBSOLMID_PK PRIMARY KEY (ID_ARQUIVO);", "GUID_A2753314-C155-4AB4-8A25-AFCA24872B5C", "", true, false, ">=5.08"));
            // Re-creates VWBMOBCHECQ_PK on ID, the name dropped at the start of this group.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_MOB_CHECKLIST_CQ " +
                                                  " ADD CONSTRAINT VWBMOBCHECQ_PK PRIMARY KEY (ID);", "GUID_0BA92CE4-0144-41E0-91C8-A4F4029E4BE9", "", true, false, ">=5.08"));
            // The index columns match, in the same order, the foreign key to OFI_SOLICITACAO added
            // two entries below.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX MOBSOLMID_OFISOL_FK_I ON MOB_SOLICITACAO_MIDIA " +
                                                  " (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO);", "GUID_2A9443FB-E0B2-456B-8DFE-10C291EC48F5", "", true, false, ">=5.08"));
            // ID_ARQUIVO is both the primary key and a foreign key to MOB_FOTO_CAPA.ID_FOTO, so
            // each photo id appears in at most one row of this table.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_SOLICITACAO_MIDIA ADD CONSTRAINT MOBSOLMID_MOBFOTCAPA_FK FOREIGN KEY " +
                                                  " (ID_ARQUIVO) REFERENCES MOB_FOTO_CAPA (ID_FOTO);", "GUID_BE973B41-478E-44E6-BDB6-FA1698A6E108", "", true, false, ">=5.08"));
            // All four columns are NOT NULL, so every row must match an existing OFI_SOLICITACAO
            // row.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_SOLICITACAO_MIDIA ADD CONSTRAINT MOBSOLMID_OFISOL_FK FOREIGN KEY " +
                                                  " (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO) REFERENCES OFI_SOLICITACAO (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO);", "GUID_94A85CA1-2F50-4460-B12D-0D1376B6A1D0", "", true, false, ">=5.08"));
            // ATIVO defaults to 'S' and is NOT NULL. IMAGEM is a CLOB, so it holds large text
            // rather than a sized string.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE MOB_CATEGORIA_CHECKOUT (EMPRESA NUMBER(6, 0) NOT NULL, CATEGORIA NUMBER(5, 0) NOT NULL, DESCRICAO VARCHAR2(100)NOT NULL, ATIVO CHAR (1) DEFAULT 'S' NOT NULL, IMAGEM CLOB, ID_MONTADORA NUMBER(8, 0), MARCA VARCHAR2(4));",
                "GUID_DD2EF398-54AE-4F14-8C37-BEC34FC92F8D", "", true, false, ">=5.08"));
            // Each item carries a NOT NULL CATEGORIA. The composite foreign key below ties it to a
            // category of the same EMPRESA.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE MOB_ITEM_CHECKOUT (EMPRESA NUMBER(6, 0) NOT NULL, ITEM NUMBER(5, 0) NOT NULL, DESCRICAO VARCHAR2(200)NOT NULL, ATIVO CHAR (1) DEFAULT 'S' NOT NULL, CATEGORIA NUMBER(5, 0) NOT NULL, ID_MONTADORA NUMBER(8, 0), MARCA VARCHAR2(4));",
                "GUID_675AE605-1879-4A01-B6BB-79C79C49125F", "", true, false, ">=5.08"));
            // Documents ATIVO. The CHECK in the next entry enforces it.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN MOB_CATEGORIA_CHECKOUT.ATIVO IS 'S -> Sim  N -> Não'", "GUID_344A55CF-03C0-48FF-B3CD-7DAD219E63BE", "ORACLE", false, false, ">=5.08"));
            // With NOT NULL, DEFAULT 'S' and this CHECK together, every row holds 'S' or 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CATEGORIA_CHECKOUT ADD CONSTRAINT MOBCATCHE_ATIVO_CK CHECK (ATIVO IN ('S', 'N'));", "GUID_9A88719A-FADE-4E47-ABC4-3E9733197F8A", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN MOB_ITEM_CHECKOUT.ATIVO IS 'S -> Sim  N -> Não'", "GUID_9CC691BA-BC23-4067-9C80-801B7BD31703", "ORACLE", false, false, ">=5.08"));
            // Same rule for items: NOT NULL plus this CHECK leaves only 'S' or 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_ITEM_CHECKOUT ADD CONSTRAINT MOBITEOUT_ATIVO_CK CHECK (ATIVO IN ('S', 'N'));", "GUID_1D56E04A-561B-4D83-85DE-564BF087270B", "", true, false, ">=5.08"));
            // The composite key (EMPRESA, CATEGORIA) numbers categories per EMPRESA, so two
            // companies can both use CATEGORIA 1.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CATEGORIA_CHECKOUT " +
                                                  " ADD CONSTRAINT MOBCATCHE_PK PRIMARY KEY (EMPRESA, CATEGORIA);", "GUID_ECC1195D-F8DC-4862-A002-C558CDA69B5D", "", true, false, ">=5.08"));
            // Items are keyed per EMPRESA in the same way, on (EMPRESA, ITEM).
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_ITEM_CHECKOUT " +
                                                  " ADD CONSTRAINT MOBITEOUT_PK PRIMARY KEY (EMPRESA, ITEM);", "GUID_F8E4E2DE-4884-4013-BE64-06FC732F500C", "", true, false, ">=5.08"));
            // The indexes on the foreign key columns are all created before the keys that use
            // them.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX MOBCATCHE_GERMARCA_FK_I ON MOB_CATEGORIA_CHECKOUT " +
                                                  " (MARCA);", "GUID_EB90F55F-EF3C-4D31-8827-850142D60401", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX MOBITEOUT_MOBCATCHE_FK_I ON MOB_ITEM_CHECKOUT " +
                                                  " (EMPRESA, CATEGORIA);", "GUID_0A35F6C2-9818-4CB9-8D6B-B9E6C53BD999", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX MOBITEOUT_GERMARCA_FK_I ON MOB_ITEM_CHECKOUT " +
                                                  " (MARCA);", "GUID_4B389F31-7489-4CD4-B6B1-7F468241B072", "", true, false, ">=5.08"));
            // MARCA is nullable, so a row without MARCA passes this foreign key check.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CATEGORIA_CHECKOUT ADD CONSTRAINT MOBCATCHE_GERMARCA_FK FOREIGN KEY " +
                                                  " (MARCA) REFERENCES GER_MARCA (MARCA);", "GUID_2179D9A5-3143-437C-BCF1-4793844ECA3B", "", true, false, ">=5.08"));
            // Requires the category key above. A foreign key can reference only columns covered by
            // a primary or unique key, and (EMPRESA, CATEGORIA) is that key.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_ITEM_CHECKOUT ADD CONSTRAINT MOBITEOUT_MOBCATCHE_FK FOREIGN KEY " +
                                                  " (EMPRESA, CATEGORIA) REFERENCES MOB_CATEGORIA_CHECKOUT (EMPRESA, CATEGORIA);", "GUID_ED593703-E706-4392-AD66-48BBABAF3929", "", true, false, ">=5.08"));
            // Same nullable-MARCA rule as the category table.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_ITEM_CHECKOUT ADD CONSTRAINT MOBITEOUT_GERMARCA_FK FOREIGN KEY (MARCA) " +
                                                  " REFERENCES GER_MARCA (MARCA);", "GUID_7F857EE3-2528-46CB-99D9-778FB21F07E2", "", true, false, ">=5.08"));
            // Menu 56901 under 56000 with TIPO_TELA 'M' and UTILIZA_MELVELIN 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN) " +
                                                  "  VALUES (56901, 56000, 'Conhec. de Transp. Eletrônico Destinados', 'F', 'S', 'M', 'N');", "GUID_BEB548EF-FC84-49D9-A6C6-6B11B036733C", "", false, false, ">=5.08"));
            // A three-character nullable column with no default.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_NFE_DOWNLOAD ADD COD_MODELO_NF_USOFISCAL VARCHAR2(3);", "GUID_9CDFA37E-1953-4DA6-9429-7D040E527AC3", "", true, false, ">=5.08"));
            // Each web service column is added and then filled only where it is still NULL, so a
            // value already written is kept.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_NFE_WEBSERVICE ADD HOM_DISTRIBUICAO_CTE VARCHAR2(400);", "GUID_DB7C62C0-6BEA-4EE0-BFB2-4DD48E1C88B4", "", true, false, ">=5.08"));
            // The IS NULL filter means a second run changes nothing.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_NFE_WEBSERVICE SET HOM_DISTRIBUICAO_CTE = "+
                                                "'https://hom1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx' WHERE HOM_DISTRIBUICAO_CTE IS NULL;", "GUID_E6878BF6-C931-4CC7-BE1F-29F9531A2040", "", false, false, ">=5.08"));
            // Same add-then-fill pair for the production column.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_NFE_WEBSERVICE ADD PRO_DISTRIBUICAO_CTE VARCHAR2(400);", "GUID_BFAE7EAB-D941-4827-8106-1FAFFCC8D4D3", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_NFE_WEBSERVICE SET PRO_DISTRIBUICAO_CTE = 'https://www1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx' WHERE PRO_DISTRIBUICAO_CTE IS NULL;", "GUID_A2E572F5-B027-4DBD-BA3B-672E8EF9FF98", "", false, false, ">=5.08"));
            // NRO_OS is nullable while NRO_CHECKIN is not: every checkout refers to a check-in,
            // but it may have no service order.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE MOB_CHECKOUT " +
                                                  "(EMPRESA NUMBER(6, 0) NOT NULL, REVENDA NUMBER(2, 0) NOT NULL, " +
                                                  " NRO_CHECKOUT NUMBER(10, 0) NOT NULL, NRO_CHECKIN NUMBER(10, 0) NOT NULL, " +
                                                  " NRO_OS NUMBER(7, 0), DTA_CHECKOUT DATE NOT NULL);",
                                                  "GUID_89C58E48-6A9A-4245-8D23-FBE630D5A572", "", true, false, ">=5.08"));
            // ITEM_OK is the only nullable column. The other four form the key added below.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE MOB_CHECKOUT_ITEM_CHECKLIST (EMPRESA NUMBER(6, 0) NOT NULL, REVENDA NUMBER(2, 0) NOT NULL, NRO_CHECKOUT NUMBER(10, 0) NOT NULL, ITEM NUMBER(5, 0) NOT NULL, ITEM_OK CHAR (1));",
                                                  "GUID_3E13D838-D4CA-4671-BE7F-AAEE7AA6D16D", "", true, false, ">=5.08"));
            // Documents ITEM_OK. The next entry restricts it.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN MOB_CHECKOUT_ITEM_CHECKLIST.ITEM_OK IS 'S -> Sim  N -> Não'", "GUID_3B363EBF-8945-409B-B3A5-2BA380E5C8C3", "ORACLE", false, false, ">=5.08"));
            // ITEM_OK is nullable, so this CHECK admits 'S', 'N' and NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CHECKOUT_ITEM_CHECKLIST ADD CONSTRAINT MOBCHEOITECHE_ITEMOK_CK CHECK (ITEM_OK IN ('S', 'N'));", "GUID_BB653C8F-41E0-4260-B919-7041FE920B1D", "", true, false, ">=5.08"));
            // Checkouts are numbered per (EMPRESA, REVENDA).
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CHECKOUT " +
                                                  " ADD CONSTRAINT MOBCHEOUT_PK PRIMARY KEY (EMPRESA, REVENDA, NRO_CHECKOUT);", "GUID_E85761EC-1174-477C-90B0-906501CC8E82", "", true, false, ">=5.08"));
            // One checklist row per item within each checkout.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CHECKOUT_ITEM_CHECKLIST " +
                                                  " ADD CONSTRAINT MOBCHEOITECHE_PK PRIMARY KEY (EMPRESA, REVENDA, NRO_CHECKOUT, ITEM);", "GUID_80CBE10F-2D80-459D-942F-86B41D30AE5E", "", true, false, ">=5.08"));
            // Index columns match the foreign key to OFI_ORDEM_SERVICO added below. A NULL NRO_OS
            // skips that check.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX MOBCHEOUT_OFIORDSERV_FK_I ON MOB_CHECKOUT " +
                                                  " (EMPRESA, REVENDA, NRO_OS);", "GUID_0572CEEA-6755-4EC8-A0BB-79CEE0472E70", "", true, false, ">=5.08"));
            // Index for the check-in reference, in the same column order as its key.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX MOBCHEOUT_MOBCHE_FK_I ON MOB_CHECKOUT " +
                                                  " (EMPRESA, REVENDA, NRO_CHECKIN);", "GUID_A06C4ED8-3EC6-4589-83F0-6C9B6BDB9EF2", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CHECKOUT ADD CONSTRAINT MOBCHEOUT_OFIORDSERV_FK FOREIGN KEY " +
                                                  " (EMPRESA, REVENDA, NRO_OS) REFERENCES OFI_ORDEM_SERVICO (EMPRESA, REVENDA, NRO_OS);", "GUID_5B3691F5-B067-4DA8-85AB-980D123FC203", "", true, false, ">=5.08"));
            // MOB_CHECKIN is not created by any entry here, so this key expects that table and its
            // key to exist already.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CHECKOUT ADD CONSTRAINT MOBCHEOUT_MOBCHE_FK FOREIGN KEY " +
                                                  " (EMPRESA, REVENDA, NRO_CHECKIN) REFERENCES MOB_CHECKIN (EMPRESA, REVENDA, NRO_CHECKIN);", "GUID_8E9C488D-1859-4CF2-A3ED-82C39FF31488", "", true, false, ">=5.08"));
            // Added last because it references the MOB_CHECKOUT key created just above.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MOB_CHECKOUT_ITEM_CHECKLIST ADD CONSTRAINT MOBCHEITECHE_MOBCHEOUT_FK FOREIGN KEY " +
                                                  " (EMPRESA, REVENDA, NRO_CHECKOUT) REFERENCES MOB_CHECKOUT (EMPRESA, REVENDA, NRO_CHECKOUT);", "GUID_B3531A97-56FE-43D4-B4C5-DD80605B0A8D", "", true, false, ">=5.08"));
            // Menu 49446 under 49440 with UTILIZA_MELVELIN 'S'.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN)  " +
                                                  "VALUES (49446,49440,'Exporta Itens Disponíveis no Estoque', 'F', 'S', 'C', 'S');", "GUID_F1EDE3B4-A849-443C-B257-EE24AA1E60DC", "", false, false, ">=5.08"));
            // One parameter row per EMPRESA and REVENDA, per the primary key that follows. Host,
            // port, user, password, CSV directory and generation time are all NOT NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE TRI_PARAM_ENVIO_PECAS (EMPRESA NUMBER(6) NOT NULL, REVENDA NUMBER(2) NOT NULL, NUMERO_DN VARCHAR2(10)NOT NULL, " +
                                                  " MARCA VARCHAR2(4), GRUPO NUMBER(3, 0), HOST_SFTP VARCHAR2(100)NOT NULL, PORTA_SFTP NUMBER(5,0) NOT NULL, USUARIO_SFTP VARCHAR2(50)NOT NULL, " +
                                                  " SENHA_SFTP VARCHAR2(50)NOT NULL, PASTA_DESTINO_SFTP VARCHAR2(50), DIRETORIO_CSV VARCHAR2(150)NOT NULL, " +
                                                  " HORA_GERACAO_ARQUIVO TIMESTAMP NOT NULL, USUARIO_MENSAGEM_ENVIO NUMBER(5, 0));",
                                                  "GUID_F250B12B-85A3-4886-8F9E-CEAFC2044AF0", "", true, false, ">=5.08"));
            // Enforces the one-row-per-pair rule described for the table.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TRI_PARAM_ENVIO_PECAS  ADD CONSTRAINT TRIPARENVPEC_PK PRIMARY KEY (EMPRESA, REVENDA);", "GUID_3BC26D62-6856-4B39-9F4E-D819E7522C8F", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX TRIPARENVPEC_GERMARCA_FK_I ON TRI_PARAM_ENVIO_PECAS  (MARCA);", "GUID_225825BC-4FAA-44B9-BE20-9166725AB0D2", "", true, false, ">=5.08"));
            // The (MARCA, GRUPO) index matches the composite foreign key to PEC_GRUPO. The single
            // MARCA index serves the key to GER_MARCA.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX TRIPARENVPEC_PECGRUPO_FK_I ON TRI_PARAM_ENVIO_PECAS  (MARCA, GRUPO);", "GUID_231303E6-3F6A-4511-B001-A3023A2D4822", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX TRIPARENVPEC_GERUSU_FK_I ON TRI_PARAM_ENVIO_PECAS  (USUARIO_MENSAGEM_ENVIO);", "GUID_D973CE24-6B15-48CE-9CE8-60EFE4AF364B", "", true, false, ">=5.08"));
            // Links each parameter row to an existing GER_REVENDA pair.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TRI_PARAM_ENVIO_PECAS ADD CONSTRAINT TRIPARENVPEC_GERREV_FK FOREIGN KEY (EMPRESA, " +
                                                  " REVENDA) REFERENCES GER_REVENDA (EMPRESA, REVENDA);", "GUID_8133A2E5-D21A-45E8-B88E-6FE8701E868A", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TRI_PARAM_ENVIO_PECAS ADD CONSTRAINT TRIPARENVPEC_GERMARCA_FK FOREIGN KEY (MARCA) REFERENCES GER_MARCA (MARCA);", "GUID_189DBA9A-EE0E-4A99-A930-7CE7AFF37796", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TRI_PARAM_ENVIO_PECAS ADD CONSTRAINT TRIPARENVPEC_PECGRUPO_FK FOREIGN KEY (MARCA, GRUPO) REFERENCES PEC_GRUPO (MARCA, GRUPO);", "GUID_E438738A-9342-4FDC-A33E-A1145839094B", "", true, false, ">=5.08"));
            // USUARIO_MENSAGEM_ENVIO is nullable, so a row without a message user passes this key.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TRI_PARAM_ENVIO_PECAS ADD CONSTRAINT TRIPARENVPEC_GERUSU_FK FOREIGN KEY (USUARIO_MENSAGEM_ENVIO) REFERENCES GER_USUARIO (USUARIO);", "GUID_46D8289E-C1CA-4E72-92F2-CD41B6A66446", "", true, false, ">=5.08"));
            // Widening a VARCHAR2 keeps existing data. The new limit is 1000 characters.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE HYU_LEAD_CONTATO MODIFY ACTION_ID VARCHAR2(1000);", "GUID_C294706B-A99D-4EBF-AF2D-74BBA85AA752", "", true, false, ">=5.08"));
            // FONTE is added, indexed, then linked to FAT_FONTE in that order. Existing rows stay
            // NULL and pass the key.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CATEGORIA_CLIENTE ADD FONTE NUMBER(2, 0);", "GUID_205A7641-3C1F-41D5-BF2B-230247A4E7D5", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX FATCATCLI_FATFON_FK_I ON FAT_CATEGORIA_CLIENTE  (FONTE);", "GUID_19DA8FCE-9A03-4D6E-A634-36A2455942BB", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CATEGORIA_CLIENTE ADD CONSTRAINT FATCATCLI_FATFON_FK FOREIGN KEY (FONTE) REFERENCES FAT_FONTE (FONTE);", "GUID_52EC4E50-679B-4686-91A9-4AD20658FB68", "", true, false, ">=5.08"));
            // NRO_SEQ comes from COALESCE(MAX(NRO_SEQ),0)+1: an empty table gives 1, and a table
            // whose highest NRO_SEQ is 41 gives 42. EMPRESA and REVENDA are 0 and TIPO is 'D'.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PARAM_CORINGA (NRO_SEQ, NIVEL, PARAMETRO, EMPRESA, REVENDA, TIPO, VALOR, DESCRICAO) " +
                " VALUES ((SELECT COALESCE(MAX(NRO_SEQ ),0)+1 FROM GER_PARAM_CORINGA), 'B', 'NT2023.004_HOM_PAG_TRIBUTACAO', 0, 0, 'D', '18/03/2024', " +
                " 'Data a partir da qual vamos gerar as tags indDeduzDeson, CNPJReceb, idTermPag," +
                " CNPJPag e UFPag no XML de NFe em ambiente de Homologação');", "GUID_4C885DA7-156D-4EA4-9B0D-37C3F14C6B11", "", false, false, ">=5.08"));
            // Same parameter for the other environment name. Each INSERT reads MAX again, so the
            // two rows get consecutive NRO_SEQ values when run in order.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PARAM_CORINGA (NRO_SEQ, NIVEL, PARAMETRO, EMPRESA, REVENDA, TIPO, VALOR, DESCRICAO) " +
                " VALUES ((SELECT COALESCE(MAX(NRO_SEQ ),0)+1 FROM GER_PARAM_CORINGA), 'B', 'NT2023.004_PROD_PAG_TRIBUTACAO', 0, 0, 'D', '01/04/2024', " +
                " 'Data a partir da qual vamos gerar as tags indDeduzDeson, CNPJReceb, idTermPag," +
                " CNPJPag e UFPag no XML de NFe em ambiente de produção');", "GUID_59C0F57E-593B-436B-AD64-6A3A87BF8A0D", "", false, false, ">=5.08"));
            // NUMBER(6,2) stores up to 9999.99.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_ITEM_ESTOQUE ADD PER_DESCONTO_MAXIMO_PERMITIDO NUMBER(6,2);", "GUID_4DB09C1C-418C-4E08-B7CE-E43B271B47E3", "", true, false, ">=5.08"));
            // The same VARCHAR2(10) column is added to this table, FAT_REF_NCM_COD_TRIB,
            // FAT_MOVIMENTO_ITEM, FAT_MOVIMENTO_VEICULO and, further down,
            // FAT_MOVIMENTO_DESC_LIVRE.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_REF_CODIGO_FISCAL ADD COD_BENEF_FISCAL_RBC VARCHAR2(10);", "GUID_DF1D4C2B-12B9-42AF-8B55-D828CB504717", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_REF_NCM_COD_TRIB ADD COD_BENEF_FISCAL_RBC VARCHAR2(10);", "GUID_0AA4D9F1-96AB-4583-A3D0-88F2ED19E2A4", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_MOVIMENTO_ITEM ADD COD_BENEF_FISCAL_RBC VARCHAR2(10);", "GUID_BE4153E5-5F78-4019-B6B0-AE041E981220", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_MOVIMENTO_VEICULO ADD COD_BENEF_FISCAL_RBC VARCHAR2(10);", "GUID_146397DB-9FDF-40CD-A1D0-C4647C556E66", "", true, false, ">=5.08"));
            // SEQUENCIA_CUMPAS is added to PEC_ROMANEIO and, in the next entry, to
            // FAT_MOVIMENTO_ITEM with the same type.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_ROMANEIO ADD SEQUENCIA_CUMPAS NUMBER(5,0);", "GUID_E6E3A4A6-50EC-4A99-8083-8A2BB42823C3", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_MOVIMENTO_ITEM ADD SEQUENCIA_CUMPAS NUMBER(5,0);", "GUID_E453D63E-F193-47C3-B098-0E8ADEEDA6C0", "", true, false, ">=5.08"));
            // Add with DEFAULT, backfill, comment, CHECK: the usual four flag steps, in that
            // order.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_PARAMETRO ADD ICMS_RETIDO_RECOLHER_DIREFENCA CHAR(1) DEFAULT 'N';", "GUID_828CF135-4C80-4E02-B56B-8B2A6B465758", "", true, false, ">=5.08"));
            // Fills only the NULLs left by the ADD.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE PEC_PARAMETRO SET ICMS_RETIDO_RECOLHER_DIREFENCA = 'N' WHERE ICMS_RETIDO_RECOLHER_DIREFENCA IS NULL;", "GUID_64345826-EF18-4501-8607-73B4778C656F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN PEC_PARAMETRO.ICMS_RETIDO_RECOLHER_DIREFENCA IS 'S -> Sim  N -> Não'", "GUID_C1696F65-B6C7-4E89-B780-19CFB051D5D2", "ORACLE", false, false, ">=5.08"));
            // Added after the backfill, so old rows already hold 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_PARAMETRO ADD CONSTRAINT PECPAR_ICMRETRECDIF_CK CHECK (ICMS_RETIDO_RECOLHER_DIREFENCA IN ('S','N'));", "GUID_A7CBF53A-5C0E-49E7-AA23-C8BAB489A22E", "", true, false, ">=5.08"));
            // No column list: the four values bind to the table's columns by position, so the
            // table must have exactly four columns in this order.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_CAMPOS_OBRIGATORIOS VALUES ('DATA_LIMITE_CREDITO', 'Validade de Crédito', 'FAT_CLIENTE', 'N');", "GUID_69762B62-0DC5-4A73-A9C8-5A85C186C05A", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_ITEM_INVENTARIO ADD ID_CLIENTE_ITENS_CWS NUMBER(7,0);", "GUID_0ADFC65E-EBB7-4B99-8ED2-F89D11F9A09F", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE HYU_LEAD_CONTATO MODIFY DADOS_CAMPANHA VARCHAR2(500);", "GUID_A72D9881-77F5-4335-99C8-545BC0C7EE5D", "", true, false, ">=5.08"));
            // Two nullable columns on SIS_LOG_DETALHADO, a number and a timestamp.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SIS_LOG_DETALHADO ADD NRO_TRANSMISSOES NUMBER(5,0);", "GUID_7C37A2C2-82EF-4BE6-9C04-487F7DE22FEC", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SIS_LOG_DETALHADO ADD DTA_ULTIMA_ALTERACAO_OS TIMESTAMP;", "GUID_7C118A18-7B07-4266-A2C3-DF83E25FA0D0", "", true, false, ">=5.08"));
            // Five nullable one-character columns with no default or CHECK. Existing rows read
            // NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_RETRANS_CK3 CHAR (1);", "GUID_38DE5A0C-35DF-4F77-8D38-8428D20AAF81", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_RETRANS_CK4 CHAR (1);", "GUID_D7DEFF73-F690-4BB6-B5D5-4DBD9A540911", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_RETRANS_CK6 CHAR (1);", "GUID_27453958-EF4D-46C2-A456-D8899785F7E5", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_RETRANS_CK7 CHAR (1);", "GUID_00F4BF2D-E853-43CF-A6D5-EC8586420A6D", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_RETRANS_XML CHAR (1);", "GUID_15B091D8-ADDE-42DD-A689-98039D78EA7A", "", true, false, ">=5.08"));
            // The fifth table to receive COD_BENEF_FISCAL_RBC with the same VARCHAR2(10) type.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_MOVIMENTO_DESC_LIVRE ADD COD_BENEF_FISCAL_RBC VARCHAR2(10);", "GUID_630115F5-D10F-4CEA-A598-A08CD7096B6E", "", true, false, ">=5.08"));
            // Uses the same MAX+1 numbering as the earlier GER_PARAM_CORINGA inserts. The value is
            // later changed by an UPDATE further down.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PARAM_CORINGA (NRO_SEQ, NIVEL, PARAMETRO, EMPRESA, REVENDA, TIPO, VALOR, DESCRICAO) " +
                                                  " VALUES ((SELECT COALESCE(MAX(NRO_SEQ ),0)+1 FROM GER_PARAM_CORINGA), 'B', 'NT2019.001_HOM_CBENEFRBC', 0, 0, 'D', '11/03/2024'," +
                                                 " 'Data a partir da qual vamos gerar a tag cBenefRBC no XML de NFe em ambiente de Homologação');",
                                                  "GUID_F8464E32-3771-4788-B740-774FA42BEA13", "", false, false, ">=5.08"));
            // Production counterpart. Its VALOR is also rewritten by a later UPDATE.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PARAM_CORINGA (NRO_SEQ, NIVEL, PARAMETRO, EMPRESA, REVENDA, TIPO, VALOR, DESCRICAO) " +
                                                  " VALUES ((SELECT COALESCE(MAX(NRO_SEQ ),0)+1 FROM GER_PARAM_CORINGA), 'B', 'NT2019.001_PROD_CBENEFRBC', 0, 0, 'D', '01/04/2024', " +
                                                  " 'Data a partir da qual vamos gerar a tag cBenefRBC no XML de NFe em ambiente de Produção');", 
                                                  "GUID_EA5EF9A8-9EBC-40D7-B183-DB499B787CAF", "", false, false, ">=5.08"));
            // Menu 70275 under 70000.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN) " +
                                                  " VALUES (70275, 70000, 'Consulta Atendimento Rápido', 'F', 'S', 'C', 'S');", 
                                                  "GUID_31F62F2A-CB5B-4C5B-BB33-F2620091CBFB", "", false, false, ">=5.08"));
            // Changes the VALOR of a parameter inserted above. A later UPDATE on the same
            // PARAMETRO overwrites it again, so when entries run in order the last one decides the
            // stored value.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_PARAM_CORINGA SET VALOR = '11/03/2024' WHERE PARAMETRO = 'NT2023.004_HOM_PAG_TRIBUTACAO' ;", "GUID_7BB2E110-8605-4254-8284-5BE65B40DA01", "", false, false, ">=5.08"));
            // Flag with DEFAULT 'N', then backfill, comment and CHECK.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_REVENDA ADD DADOS_RECEB_BENEF CHAR (1) DEFAULT 'N';", "GUID_7BA2A0D5-C99C-4A0E-B343-0033B3CAC4BF", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_REVENDA SET DADOS_RECEB_BENEF = 'N' WHERE DADOS_RECEB_BENEF IS NULL;", "GUID_E30ADBDD-1199-4F95-B003-91124633CA76", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN GER_REVENDA.DADOS_RECEB_BENEF IS 'S -> Sim  N -> Não'", "GUID_2910EFC1-B2F4-49BE-8D71-2D3F5D8A97F3", "ORACLE", false, false, ">=5.08"));
            // Added after the backfill, so old rows already hold 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_REVENDA ADD CONSTRAINT GERREV_DADOS_RECEB_BENEF_CK CHECK (DADOS_RECEB_BENEF IN ('S','N'));", "GUID_EFD07B0B-D5E0-4A11-957A-BED7FB2394E8", "", true, false, ">=5.08"));
            // Literal row for the 'RP' form type, with COMPOSICAO 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_CAMPO_FORMULARIO (CAMPO, DES_CAMPO, TIPO_FORMULARIO, COMPOSICAO, CAMPO_ORIGEM) " +
                                                  " VALUES ('RP_DES_SOLICITACAO', 'DES - SOLICITACAO', 'RP', 'N', 'DES_SOLICITACAO');", "GUID_3EE8DAF5-5AED-4E89-B7E9-C2333C435402", "", false, false, ">=5.08"));
            // NUMBER(4,0) allows values up to 9999. DEFAULT 2 plus the backfill that follows give
            // every row a value.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_REVENDA ADD TIMEOUT_LINK_PAGAMENTO NUMBER(4, 0) DEFAULT 2;", "GUID_36EE52A3-7CAC-4F7B-AAE7-03BD5F635310", "", true, false, ">=5.08"));
            // Fills rows the ADD left NULL, leaving set values untouched.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_REVENDA SET TIMEOUT_LINK_PAGAMENTO = 2 WHERE TIMEOUT_LINK_PAGAMENTO IS NULL;", "GUID_76942BAC-EF3A-4A06-B001-30686601DD5D", "", false, false, ">=5.08"));
            // The foreign key is dropped first, then its index in each dialect, then the column
            // itself.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_NFE_EVENTO DROP CONSTRAINT FATNFEEVE_FATCLITRAAUT_FK;",
                                                  "GUID_C283D220-EBAC-43E8-A33A-4AC76AC81CD0", "", true, true, ">=5.08"));
            // Oracle form. The SQL Server partner names the table after ON.
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX FATNFEEVE_FATCLITRAAUT_FK_I;", "GUID_3FD93EBA-35B8-4493-AF9D-B2695496A15C", "ORACLE", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX FATNFEEVE_FATCLITRAAUT_FK_I ON FAT_NFE_EVENTO;", "GUID_3FD93EBA-35B8-4493-AF9D-B2695496A14T",
                                                  "SQLSERVER", true, true, ">=5.08"));
            // Removes TRANSPORTADOR_AUTORIZADO and its data once nothing depends on it.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_NFE_EVENTO DROP COLUMN TRANSPORTADOR_AUTORIZADO;", "GUID_C3FCC669-5870-4079-9A3A-BA2713CA2F71", "", true, true, ">=5.08"));
            // Sets the production parameter. Another UPDATE further down changes it again.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_PARAM_CORINGA SET VALOR = '01/07/2024' "+
                                                  " WHERE PARAMETRO = 'NT2023.004_PROD_PAG_TRIBUTACAO';", "GUID_4FEB83C8-0B2C-49D8-BB3D-1CEA4EF934D8", "", false, false, ">=5.08"));
            // Second rewrite of the homologation parameter in this list.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_PARAM_CORINGA SET VALOR = '25/03/2024' WHERE PARAMETRO = 'NT2023.004_HOM_PAG_TRIBUTACAO';", "GUID_9AC0C15A-B2D9-4731-9929-269B3F8A1D4A", "", false, false, ">=5.08"));
            // Nullable with no default. The UPDATE two entries below fills it.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE EFD_INFOPGTO ADD NF_PREPARADA CHAR (1);", "GUID_E8EA77EA-322E-4035-A599-47F8B42EB631", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN EFD_INFOPGTO.NF_PREPARADA IS 'S -> RETENÇÃO GRAVADA'", "GUID_23C9FC19-591C-42D3-BC4C-D90E59607AA8", "ORACLE", false, false, ">=5.08"));
            // Marks every existing row with a positive ID_INFOPGTO. Rows with a zero, negative or
            // NULL id stay NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE EFD_INFOPGTO SET NF_PREPARADA = 'S' WHERE ID_INFOPGTO > 0;", "GUID_F48DD5EE-0133-48C3-9605-82880CFA756F", "", false, false, ">=5.08"));
            // Added to FAT_PESSOA_JURIDICA and, two entries below, to FAT_MOVIMENTO_CAPA, both
            // nullable with no default.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_PESSOA_JURIDICA ADD DEDUZIR_IR_PRIMEIRA_PARCELA CHAR (1);", "GUID_67F9B35F-C8D0-4C02-90F7-8DC881CFEB48", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_PESSOA_JURIDICA.DEDUZIR_IR_PRIMEIRA_PARCELA IS 'S -> Valor do IR deduzido da primeira parcela N -> Valor do IR somado a primeira parcela'", "GUID_D2093F8F-7907-470B-A2E5-7D565DD69731", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_MOVIMENTO_CAPA ADD DEDUZIR_IR_PRIMEIRA_PARCELA CHAR (1) ;", "GUID_0DEF606A-8E09-477A-90B8-949FEFB109C9", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_MOVIMENTO_CAPA.DEDUZIR_IR_PRIMEIRA_PARCELA IS 'S -> Valor do IR deduzido da primeira parcela N -> Valor do IR somado a primeira parcela'", "GUID_8B465075-5036-4F4B-B06C-D50BF3C93323", "ORACLE", false, false, ">=5.08"));
            // Two new tables: SFTP connections per integration, and their paths per queue. Only
            // HOST is required besides the ids.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE PEC_INTEGRACOES_SFTP (ID_INTSFPT NUMBER(4,0) NOT NULL, ID_INTEGRACAO " +
                                                  " NUMBER(4,0) NOT NULL, DESCRICAO VARCHAR2(50), HOST VARCHAR2(100)NOT NULL, PORTA NUMBER(5, 0), USUARIO VARCHAR2(50), SENHA VARCHAR2(50));", "GUID_FA980D6E-F12D-443C-95B7-27B85731B1CA", "", true, false, ">=5.08"));
            // Every column is NOT NULL, so each path names its connection, its queue and the PATH
            // text.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE PEC_INTEGRACOES_SFTP_PATH (ID_INTSFPT_PATH " +
                                                  " NUMBER(4,0) NOT NULL, ID_INTSFPT NUMBER(4,0) NOT NULL, ID_FILA NUMBER(4,0) NOT NULL, PATH VARCHAR2(200) NOT NULL);",
                                                  "GUID_A818A472-8F25-4501-AADE-CBE0C35D2D9A", "", true, false, ">=5.08"));
            // Keys come before the indexes and foreign keys that follow.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP  ADD CONSTRAINT PECINTSFT_PK PRIMARY KEY (ID_INTSFPT);", "GUID_BED7672A-46D6-4AF3-BACA-9C13B592782B", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP_PATH  ADD CONSTRAINT PECINTSFTPAT_PK PRIMARY KEY (ID_INTSFPT_PATH);", 
                                                  "GUID_A063E2DE-AAC4-4C1E-9DF7-AEA25E95D215", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX PECINTSFT_PECINT_FK_I ON PEC_INTEGRACOES_SFTP  (ID_INTEGRACAO);", "GUID_E84AD8B5-FC60-4676-B52F-A66B3D963519", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX PECINTSFTPAT_PECINTSFT_FK_I ON PEC_INTEGRACOES_SFTP_PATH  (ID_INTSFPT);", "GUID_EBE33FAA-7A66-4EBB-9C69-F100223C32D2", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX PECINTSFTPAT_PECINTFIL_FK_I ON PEC_INTEGRACOES_SFTP_PATH  (ID_FILA);", "GUID_D4DD1289-0887-4B13-BB82-520BD9290CE4", "", true, false, ">=5.08"));
            // PEC_INTEGRACOES and PEC_INTEGRACOES_FILA are not created here, so the referenced
            // keys must already exist.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP ADD CONSTRAINT PECINTSFT_PECINT_FK FOREIGN KEY (ID_INTEGRACAO) REFERENCES PEC_INTEGRACOES (ID_INTEGRACAO);", "GUID_9440CDE2-F97A-48F4-AB24-E7CF266DD72D", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP_PATH ADD CONSTRAINT PECINTSFTPAT_PECINTSFT_FK FOREIGN KEY (ID_INTSFPT) REFERENCES PEC_INTEGRACOES_SFTP (ID_INTSFPT);", "GUID_944AC285-E94E-47AB-8385-17A37DED112B", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP_PATH ADD CONSTRAINT PECINTSFTPAT_PECINTFIL_FK FOREIGN KEY (ID_FILA) REFERENCES PEC_INTEGRACOES_FILA (ID_FILA);", "GUID_2DA01A77-42A5-48DD-AFB9-BCEA3F13FF9C", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_NFE_DOWNLOAD.NFE_DOWNLOAD IS 'S -> Sim  N -> NÃ£o  E -> Evento enviado  C -> Cancelado'", "GUID_070E232B-7391-4226-9FAA-009C852DA1C3", "ORACLE", false, false, ">=5.08"));
            // Three groups of five columns each (host, port, user, password, directory), all
            // nullable.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_VENDAS_HOST VARCHAR2(100);", "GUID_73DFEF0B-7DBE-45F0-A501-48FAA843E791", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_VENDAS_PORTA NUMBER(5,0);", "GUID_C67FDA1E-BCE4-42CD-9301-EBE22A052D14", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_VENDAS_USUARIO VARCHAR2(50);", "GUID_9AC6BAB9-BE26-4B49-8030-4C1537C17237", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_VENDAS_SENHA VARCHAR2(50);", "GUID_C197F4B5-A86D-477D-B550-319EF0257996", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_VENDAS_DIRETORIO VARCHAR2(100);", "GUID_818D4022-2434-4744-913B-9745A18DE60F", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_SERVICOS_HOST VARCHAR2(100);", "GUID_0D896D5F-FBC3-4DAD-BA19-C193C09137C5", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_SERVICOS_PORTA NUMBER(5,0);", "GUID_BDB29193-F413-4AA5-B90E-04F5957F5FD1", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_SERVICOS_USUARIO VARCHAR2(50);", "GUID_2020F0D5-2D63-404B-A2F1-FD96986DCD5C", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_SERVICOS_SENHA VARCHAR2(50);", "GUID_9507D26B-04F5-450D-9ABC-BD4EC898D0EE", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_SERVICOS_DIRETORIO VARCHAR2(100);", "GUID_3F0C7FB5-E956-4264-9DBE-82A26E752311", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_DF_HOST VARCHAR2(100);", "GUID_8DA82D4C-CF8D-4908-9797-25EAC28ABE31", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_DF_PORTA NUMBER(5,0);", "GUID_78705D18-90B1-4844-809D-8B2C3E63C1D7", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_DF_USUARIO VARCHAR2(50);", "GUID_1A9A0924-3D5E-46F2-8EFD-532A62D3EC36", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_DF_SENHA VARCHAR2(50);", "GUID_30840D45-4049-4B6B-BE51-7324EFF9157E", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_DF_DIRETORIO VARCHAR2(100);", "GUID_4310F566-18F6-4164-A3A8-3EB53DC9D2A1", "", true, false, ">=5.08"));
            // These four columns, their two indexes and two foreign keys are all removed further
            // down, and columns with the same names are then added to CAC_ATIVIDADE.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS ADD NUMERO_NOTA_FISCAL NUMBER(12,0);", "GUID_C138A66B-54B7-4797-94D3-D63341F5B2EC", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS ADD SERIE_NOTA_FISCAL VARCHAR2(5);", "GUID_F71A0C5B-0B10-4495-99BF-784AB8021312", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS ADD TIPO_TRANSACAO VARCHAR2(3);", "GUID_13C9C6B6-CA46-49EA-B97B-E53823AE67E3", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS ADD CONTADOR NUMBER(5, 0);", "GUID_BA57AAB5-7D6A-42E7-B8C0-D8EAF8A38FF0", "", true, false, ">=5.08"));
            // Column order matches the six-column foreign key to FAT_MOVIMENTO_CAPA added below.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX TOYLISEVE_FATMOVCAPA_FK_I ON TOY_LISTA_EVENTOS  (EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR);",
                                                  "GUID_06473AB2-083C-4D23-9F68-B786583942D9", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX TOYLISEVE_FATTIPTRAN_FK_I ON TOY_LISTA_EVENTOS  (TIPO_TRANSACAO);", "GUID_56C41B47-212D-4ADC-9E59-4C7B94B49194", "", true, false, ">=5.08"));
            // Six-column reference: FAT_MOVIMENTO_CAPA must have a primary or unique key on
            // exactly these columns. Rows with any NULL in them skip the check.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS ADD CONSTRAINT TOYLISEVE_FATMOVCAPA_FK FOREIGN KEY (EMPRESA, " +
                                                  " REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR) REFERENCES FAT_MOVIMENTO_CAPA (EMPRESA, " +
                                                  " REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR);", "GUID_ED99B4E9-997C-4700-A439-6826A98DD141", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS ADD CONSTRAINT TOYLISEVE_FATTIPTRAN_FK FOREIGN KEY (TIPO_TRANSACAO) " +
                                                  " REFERENCES FAT_TIPO_TRANSACAO (TIPO_TRANSACAO);", "GUID_9E22137B-3AFE-443E-A291-F885AA305E3F", "", true, false, ">=5.08"));
            // Parent 113000 is inserted before its children 113010 and 113020.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                        " VALUES (113000, 100000, 'Financeiro', 'F', 'S', 'C');", 
                                        "GUID_836ACF62-F1FA-4E7D-97FB-B02222E0ACCF", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                                  " VALUES (113010, 113000, 'Relatórios de Títulos', 'F', 'S', 'C');", 
                                                  "GUID_C9911579-63B8-4453-AA05-935CF6E587CF", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                        " VALUES (113020, 113000, 'Razão de Títulos', 'F', 'S', 'C');", 
                                        "GUID_977D6857-033E-40D8-A3EE-84F7163F10F6", "", false, false, ">=5.08"));
            // 114000 is created before the two UPDATEs that move 111000 and 112000 under it.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                                  " VALUES (114000, 100000, 'Peças', 'F', 'S', 'C');", "GUID_D23DDB4C-E5DA-4A25-80B1-F2DAB8406567", "", false, false, ">=5.08"));
            // Reparents the existing menu. If 111000 is absent, nothing changes.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_MENU SET MENU_PAI = 114000 WHERE MENU = 111000;", "GUID_1C1023BA-387C-45D8-A00D-0A84B424A1A8", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_MENU SET MENU_PAI = 114000 WHERE MENU = 112000;", "GUID_09C91326-4C25-4B29-9D62-D6E2AB1F5BFC", "", false, false, ">=5.08"));
            // Menu 111010 goes under 60100, not under the 113000 or 114000 groups.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                                  " VALUES (111010, 60100, 'Conciliação de Extrato Bancário 2.0', 'F', 'S', 'C');", 
                                                  "GUID_D8665B8C-8800-40F2-A7D0-F58F5D17B662", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                        " VALUES (60491, 60490, 'Importa Extrato de Cartão de Crédito 2.0', 'F', 'S', 'C');", 
                                        "GUID_D4941F6D-585E-4B98-BA22-814757389F7E", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) " +
                                                  " VALUES (60221, 60200, 'Fluxo de Caixa 2.0', 'F', 'S', 'C');", "GUID_0EBAF307-D48A-45E0-9947-80470BDE7CDB", "", false, false, ">=5.08"));
            // Eight characters of text, nullable.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE AGC_PARAMETRO ADD RAIZ_CNPJ_MONTADORA VARCHAR2(8);", "GUID_29F69989-0193-412D-B78E-FEF2DE7C4D7F", "", true, false, ">=5.08"));
            // ID_APLICACAO and CHAVE_SECRETA are required. The token columns start NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE PEC_INTEGRACOES_ML (ID_INT_ML NUMBER(4,0) NOT NULL, ID_INTEGRACAO NUMBER(4,0) NOT NULL, " +
                                                  " ID_APLICACAO VARCHAR2(50)NOT NULL, CHAVE_SECRETA VARCHAR2(100)NOT NULL, CODE_TG VARCHAR2(100), " +
                                                  " ACCESS_TOKEN VARCHAR2(100), DTA_ULTIMO_REFRESH TIMESTAMP, URL_REDIRECT VARCHAR2(300), URL_AUTH VARCHAR2(300));", 
                                                  "GUID_9C53FB0C-B4B5-4272-91F4-212BCD3FD960", "", true, false, ">=5.08"));
            // Key first, then index, then the foreign key to PEC_INTEGRACOES.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_ML  ADD CONSTRAINT PECINTML_PK PRIMARY KEY (ID_INT_ML);", "GUID_42F1B36B-F1D5-4FDC-9A0A-916B7067A7E7", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX PECINTML_PECINT_FK_I ON PEC_INTEGRACOES_ML  (ID_INTEGRACAO);", "GUID_83026F6A-4085-4C7E-A91C-7537943E4E84", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_ML ADD CONSTRAINT PECINTML_PECINT_FK FOREIGN KEY (ID_INTEGRACAO) REFERENCES PEC_INTEGRACOES (ID_INTEGRACAO);",
                                                  "GUID_1FBAA333-1264-4F2A-B688-6B734900BF9E", "", true, false, ">=5.08"));
            // Has an effect only once the SEQUENCIA 152 row inserted earlier exists.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_RELACIONAMENTO_NF SET NOME_CAMPO_FMV = 'BASE_DESCONTO_IRRF' WHERE SEQUENCIA = 152;", "GUID_A6C0CF11-1704-4D8E-B6B9-875FA92BDA67", "", false, false, ">=5.08"));
            // SEQUENCIA 153 to 161 follow in order. Each row names the field for only some of the
            // five program columns and leaves the others NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                   " VALUES ('153','Valor Siscomex','VAL_TXSISCOMEX','VAL_TXSISCOMEX',NULL,NULL,NULL);", "GUID_AD7CDA3A-3004-4F7E-AD6E-C81F485D81E1", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('154','Valor Peso Liquido','VAL_PESO_LIQUIDO','VAL_PESO_LIQUIDO',NULL,NULL,NULL);", "GUID_DF56F284-0B22-4469-A4B9-B10EDA2F9065", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('155','Base INSS Funrural','BASE_INSS_FUNRURAL',NULL,NULL,'BASE_INSS_FUNRURAL',NULL);", "GUID_DC8FFBF1-41DA-43FA-997A-304CDF846D1E", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) "+
                                                  " VALUES ('156','Valor INSS Funrural','VAL_INSS_FUNRURAL',NULL,NULL,'VAL_INSS_FUNRURAL',NULL);", "GUID_57CD3D0D-CF4F-434E-B24A-C71A75B3FCCD", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('157','Base Rat. Funrural','BASE_RAT_FUNRURAL',NULL,NULL,'BASE_RAT_FUNRURAL',NULL);", "GUID_168C3760-A239-44EC-B373-32E3EBD82B78", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) "+
                                                  " VALUES ('158','Valor Rat. Funrural','VAL_RAT_FUNRURAL',NULL,NULL,'VAL_RAT_FUNRURAL',NULL);", "GUID_3B073A61-58D6-4417-8E9A-4FE9B2260B0F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('159','Base Senar Funrural','BASE_SENAR_FUNRURAL',NULL,NULL,'BASE_SENAR_FUNRURAL',NULL);", "GUID_B8526C92-4AB5-40D1-ACEA-38418679492A", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('160','Valor Senar Funrural','VAL_SENAR_FUNRURAL',NULL,NULL,'VAL_SENAR_FUNRURAL',NULL);", "GUID_DF7B15D7-E806-4AC1-95A2-71B776A6A6D2", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO FAT_RELACIONAMENTO_NF (SEQUENCIA, DESCRICAO_CAMPO, NOME_CAMPO_FMC, NOME_CAMPO_FMI, NOME_CAMPO_FMV, NOME_CAMPO_FMDL, NOME_CAMPO_FMS) " +
                                                  " VALUES ('161','Valor Custo Medio Ajustado','TOT_CUSTO_MEDIO_AJUSTADO','VAL_CUSTO_MEDIO_AJUSTADO',NULL,NULL,NULL);", "GUID_62CEA27D-9F45-4C66-A3AF-9AE981BEDEE5", "", false, false, ">=5.08"));
            // These three UPDATEs are the last writes to those parameters in the list, so they
            // decide the stored values when everything runs in order.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_PARAM_CORINGA SET VALOR = '06/05/2024' WHERE PARAMETRO = 'NT2023.004_PROD_PAG_TRIBUTACAO';", "GUID_2DC9248D-87B0-4A19-8371-1405C394E4D8", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_PARAM_CORINGA SET VALOR = '06/05/2024' WHERE PARAMETRO = 'NT2019.001_PROD_CBENEFRBC';", "GUID_2944CD95-1E98-411E-816B-826FA97BEC4F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_PARAM_CORINGA SET VALOR = '25/03/2024' WHERE PARAMETRO = 'NT2019.001_HOM_CBENEFRBC';", "GUID_73CDFA9D-7A97-4469-B3FC-AAAB5BBAE0A8", "", false, false, ">=5.08"));
            // Each RENNOTIA_PARAMETRO column is followed by its COMMENT entry.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD URL_API_AUTENTICACAO_MBCV VARCHAR2(200);", "GUID_73C2D0A5-4FFA-4AD1-88C9-1139D757E28E", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.URL_API_AUTENTICACAO_MBCV IS " +
                                                  " 'URL para realizar a autenticação para realizar o envio da pesquisa MBCV ( Mercedes-Benz Cars & Vans )'", 
                                                  "GUID_DD383ABC-11AD-4868-99B9-C5DAD41DEBDD", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD URL_API_MERCEDEZ_MBCV VARCHAR2(200);", "GUID_202748C2-16B2-4713-90EB-3F4627A5D8B3", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.URL_API_MERCEDEZ_MBCV IS 'URL para realizar o envio da pesquisa MBCV ( Mercedes-Benz Cars & Vans )'",
                                                  "GUID_A11BB4B4-0236-4FB9-BDF2-DB5BAC083206", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD USUARIO_MBCV VARCHAR2(100);", "GUID_546AB670-AB1F-47ED-A367-89CBD8781A51", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.USUARIO_MBCV IS 'Usuário para autenticação MBCV ( Mercedes-Benz Cars & Vans )'", "GUID_F742B352-E9B8-4187-AF81-E93C21153AA1", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD SENHA_MBCV VARCHAR2(100);", "GUID_C6790022-63CF-45B2-A44B-68BB2FD12324", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.SENHA_MBCV IS 'Senha para autenticação MBCV ( Mercedes-Benz Cars & Vans )'", "GUID_AB324D88-CBDA-413E-B780-A63DCAFACD72", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD INTERVALO_ENVIO_PESQUISA_MBCV NUMBER(3,0);", "GUID_002432D1-CB01-4224-8B60-5C6240A9B732", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.INTERVALO_ENVIO_PESQUISA_MBCV IS 'Intervalo de envio da pesquisa MBCV ( Mercedes-Benz Cars & Vans )'", "GUID_84C38F5E-A007-40AA-94F8-6FF8CEC79861", "ORACLE", false, false, ">=5.08"));
            // Flag with DEFAULT 'N' and a backfill, but no CHECK, so other letters stay possible.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD ENVIO_PESQUISA_MBCV_ATIVA CHAR (1) DEFAULT 'N';", "GUID_C499E4AC-C419-4F40-82B4-D85C125A4C17", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE RENNOTIA_PARAMETRO SET ENVIO_PESQUISA_MBCV_ATIVA = 'N' WHERE ENVIO_PESQUISA_MBCV_ATIVA IS NULL;", "GUID_DF23AC26-C871-4992-A47F-9AA12D8C01D9", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.ENVIO_PESQUISA_MBCV_ATIVA IS 'S -> Sim N -> Não. Para ativar ou desativar o serviço de pesquisa MBCV'", "GUID_5CB799BC-E613-4805-A59F-1457AD5AC306", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CATEGORIA_CLIENTE_MBCV VARCHAR2(200);", "GUID_12DF7FE0-9F3D-4F76-BA47-D003162410F1", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.CATEGORIA_CLIENTE_MBCV IS 'Categoria CIT - Vendas Internas, relacionada com a categoria do cliente'", "GUID_32DBB6E5-6F5C-4F6D-AC17-A1E1363B6FB1", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD DTA_INICIO_PESQUISA_MBCV DATE;", "GUID_2CBBE1A7-67DF-4394-A99C-7B8F5C273935", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.DTA_INICIO_PESQUISA_MBCV IS 'Data da ativação e início dos envios de Pesquisas MBCV'", "GUID_2355668F-E334-4B4B-9926-A098C90395C8", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD DTA_ULTIMO_ENVIO_MBCV DATE;", "GUID_3B6B1810-7C9D-4E08-A36E-E7A9C0522531", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.DTA_ULTIMO_ENVIO_MBCV IS 'Data do último envio de Pesquisa MBCV realizado'", "GUID_BE70F5BB-BE23-486F-B9CB-DBF18BE308E6", "ORACLE", false, false, ">=5.08"));
            // Two contact flags, each added with DEFAULT 'N', backfilled and documented.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CLIENTE_CONTATO ADD CONTATO_OFICINA_MBCV CHAR (1) DEFAULT 'N';", "GUID_2DAAF619-094B-4A7F-8360-84DBB716FAD7", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_CLIENTE_CONTATO SET CONTATO_OFICINA_MBCV = 'N' WHERE CONTATO_OFICINA_MBCV IS NULL;", "GUID_F141CE24-2503-4128-9630-04B46FC8965C", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_CLIENTE_CONTATO.CONTATO_OFICINA_MBCV IS 'S -> Sim  N -> Não'", "GUID_B79D3CBC-415C-47D1-8D23-DF5A9938DE36", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CLIENTE_CONTATO ADD CONTATO_VEICULO_MBCV CHAR (1) DEFAULT 'N';", "GUID_C8962C07-9A15-4086-B9C5-5C1C27312069", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_CLIENTE_CONTATO SET CONTATO_VEICULO_MBCV = 'N' WHERE CONTATO_VEICULO_MBCV IS NULL;", "GUID_7D5BC979-0F0C-4A64-B8AB-DC24A06A51F4", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FAT_CLIENTE_CONTATO.CONTATO_VEICULO_MBCV IS 'S -> Sim  N -> Não'", "GUID_F660F769-31F8-4A70-BDE6-A511A5D2BF21", "ORACLE", false, false, ">=5.08"));
            // Oracle form: TO_DATE with 'DD/MM/RRRR' turns the text into a DATE. Only rows whose
            // URL column is still NULL change, so rows already set up keep their values.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE RENNOTIA_PARAMETRO SET URL_API_AUTENTICACAO_MBCV = 'https://auth.hml.autoware.com.br', " +
                                                  "DTA_INICIO_PESQUISA_MBCV = TO_DATE('21/03/2024', 'DD/MM/RRRR'), " +
                                                  "DTA_ULTIMO_ENVIO_MBCV = TO_DATE('21/03/2024', 'DD/MM/RRRR') WHERE URL_API_AUTENTICACAO_MBCV IS NULL;", "GUID_8E947EAF-89CE-4AA5-BFAE-AD2158D8447C", "ORACLE", false, false, ">=5.08"));
            // SQL Server form of the same change, using CAST AS DATETIME instead of TO_DATE, with
            // the same NULL filter.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE RENNOTIA_PARAMETRO SET URL_API_AUTENTICACAO_MBCV = 'https://auth.hml.autoware.com.br', " +
                                                  "DTA_INICIO_PESQUISA_MBCV = CAST('21/03/2024 00:00:00' AS DATETIME), " +
                                                  "DTA_ULTIMO_ENVIO_MBCV = CAST('21/03/2024 00:00:00' AS DATETIME) WHERE URL_API_AUTENTICACAO_MBCV IS NULL;", "GUID_43DCBF8D-3E7D-4522-86D3-785166030430", "SQLSERVER", false, false, ">=5.08"));
            // The same nullable flag is added to VEI_AGENDA_ENTREGA and OFI_ORDEM_SERVICO, with no
            // default.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VEI_AGENDA_ENTREGA ADD ENVIO_PESQUISA_MBCV CHAR (1);", "GUID_2790F0B4-045E-4F75-9C97-746D444F9C8A", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN VEI_AGENDA_ENTREGA.ENVIO_PESQUISA_MBCV IS 'S -> Sim  N -> Não. Determina se registro já foi enviado para pesquisa'", "GUID_F46B7B2E-9BD2-47B1-9B3B-0CE32430D5DC", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE OFI_ORDEM_SERVICO ADD ENVIO_PESQUISA_MBCV CHAR (1);", "GUID_AC677AEA-5655-4AAC-85FA-879F57FC029C", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN OFI_ORDEM_SERVICO.ENVIO_PESQUISA_MBCV IS 'S -> Sim  N -> Não. Determina se registro já foi enviado para pesquisa'", "GUID_56E2C597-F764-45BF-A43F-40D87B50F5A4", "ORACLE", false, false, ">=5.08"));
            // Raises VERSAO to '3' on rows that are NULL or '2', which includes rows set to '2' by
            // the earlier GER_INTEGRA_DEPS UPDATE. Rows with any other value are left alone.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE GER_INTEGRA_DEPS SET VERSAO = '3' WHERE VERSAO IS NULL OR VERSAO = '2';", "GUID_D25A3B65-E625-45E1-AA04-E1F601A5E454", "", false, false, ">=5.08"));
            // FUNCAO 937 with the column list in a different order than the 935 insert. Values
            // bind by name.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_FUNCAO (FUNCAO, DES_FUNCAO, MODULOS, ATIVO) " +
                                                  " VALUES (937,'VISUALIZAR BOTÃO [ CONSULTAR DEPS] NA TELA DE APROVAÇÃO DE SOLICITAÇÕES','GERAL','S');", 
                                                  "GUID_0C94A5CD-834B-4099-BED2-E86CD48804FE", "", false, false, ">=5.08"));
            // Six nullable columns, documented one by one in the COMMENT entries that follow.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DI_PARAMETRO_INTEGRACAO ADD HORA_INICIO_RETORNO TIMESTAMP;", "GUID_2C3B0B7D-63C0-49AB-8A0F-3395761411CB", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DI_PARAMETRO_INTEGRACAO ADD HORA_FIM_RETORNO TIMESTAMP;", "GUID_DA1C8020-0C3B-4AB2-941A-4CCD62CB826A", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DI_PARAMETRO_INTEGRACAO ADD INTERVALO_ENTRE_EXECUCAO_RET NUMBER(4, 0);", "GUID_006F6D28-5F37-48EE-858D-8A8EB872FD5E", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DI_PARAMETRO_INTEGRACAO ADD ULTIMA_EXECUCAO_RETORNO TIMESTAMP;", "GUID_449CDC1A-DD4B-4FE5-B955-ACEFA284D993", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DI_PARAMETRO_INTEGRACAO ADD DIRETORIO_SFTP_DOWNLOAD VARCHAR2(100);", "GUID_44E72324-C0EA-4FB1-BA4E-057F21B32A1C", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DI_PARAMETRO_INTEGRACAO ADD DIRETORIO_SFTP_UPLOAD VARCHAR2(100);", "GUID_3E995FE0-DE7A-43A2-8C1A-BA38B67EC47B", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DI_PARAMETRO_INTEGRACAO.HORA_INICIO_RETORNO IS 'Hora em que a integração do retorno será iniciada'", "GUID_3ED2DBD3-D25D-4287-B4FF-C384E0AF4DD7", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DI_PARAMETRO_INTEGRACAO.HORA_FIM_RETORNO IS 'Hora em que a integração do retorno será finalizada'", "GUID_1837EF1F-B87E-4E06-A0F3-C1D8B6657D12", "ORACLE", false, false, ">=5.08"));
            // The comment gives minutes as the unit. NUMBER(4,0) caps it at 9999.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DI_PARAMETRO_INTEGRACAO.INTERVALO_ENTRE_EXECUCAO_RET IS 'Intervalo entre execuções da integração do retorno, informadas em minutos'", "GUID_AAB8EDCA-7B49-4070-B6FB-54E47B9E4017", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DI_PARAMETRO_INTEGRACAO.ULTIMA_EXECUCAO_RETORNO IS 'Quando a integração do retorno foi executada pela última vez'", "GUID_D0C59D5C-65CF-490F-AD56-10FF8A3F9F78", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DI_PARAMETRO_INTEGRACAO.DIRETORIO_SFTP_DOWNLOAD IS 'Diretório de Download do SFTP'", "GUID_C98AB1F5-255C-4232-BAFD-1EBABD951C43", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DI_PARAMETRO_INTEGRACAO.DIRETORIO_SFTP_UPLOAD IS 'Diretório de Upload do SFTP'", "GUID_D112A9D9-D8EA-48D8-9116-84F254FDAB99", "ORACLE", false, false, ">=5.08"));
            // No WHERE clause: every row gets both directories, replacing any values already
            // there.
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE NIS_DI_PARAMETRO_INTEGRACAO SET DIRETORIO_SFTP_DOWNLOAD = " +
                                                  " '/out/DMS_PRD/',DIRETORIO_SFTP_UPLOAD = '/in/DMS_PRD/';", "GUID_AFD18E89-69CE-4645-A1C3-0F45A7A3056C", "", false, false, ">=5.08"));
            // Literal ID 10 and CODIGO_RETORNO 999.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO NIS_DI_RESUMO_RETORNO_TIPO (ID, CODIGO_RETORNO, DESCRICAO) " +
                                                  " VALUES (10, 999, 'AS INFORMAÇÕES FORAM ENVIADAS, PORÉM AINDA NÃO FORAM VALIDADAS.');",
                                                  "GUID_D87C4890-AEFD-43F7-9DF9-285F78ED9FDF", "", false, false, ">=5.08"));
            // Nullable one-character flags with no default or CHECK.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD SERBOOK_INTEGRACAO_ATIVA CHAR (1);", "GUID_56B975D1-097A-4514-848B-B81713B6791F", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD SERBOOK_USA_QUICK_SERVICE CHAR (1);", "GUID_60741EC4-61B4-454D-9A67-B461F52607D2", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE OFI_MECANICO ADD SERBOOK_MECANICO_ATIVO CHAR (1);", "GUID_5F255102-2669-4D3C-9F15-5F47C03C157E", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_VENDEDOR ADD SERBOOK_CONSULTOR_ATIVO CHAR (1);", "GUID_A07349BE-D76A-4708-B5E7-631B4AD7114C", "", true, false, ">=5.08"));
            // Drops the plain indexes on ID_INTEGRACAO in both tables, per dialect, before UNIQUE
            // constraints are added to the same column.
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX PECINTSFT_PECINT_FK_I;", "GUID_CC00B66C-51F4-4CC5-B1E0-AB59D877E138", "ORACLE", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX PECINTSFT_PECINT_FK_I ON PEC_INTEGRACOES_SFTP;", "GUID_A07DD18A-2EDE-4BE2-AE78-19F6DF03DF0D", "SQLSERVER", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX PECINTML_PECINT_FK_I;", "GUID_7F6C32CC-33FE-4187-AB35-221E219170B8", "ORACLE", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX PECINTML_PECINT_FK_I ON PEC_INTEGRACOES_ML;", "GUID_A61AB91D-41BB-4E09-9820-96CCA011816C", "SQLSERVER", true, false, ">=5.08"));
            // UNIQUE on ID_INTEGRACAO allows at most one ML row per integration. Adding it fails
            // if existing rows repeat a value, and the column is NOT NULL, so every row counts.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_ML ADD CONSTRAINT PECINTML_IDINT_UK UNIQUE (ID_INTEGRACAO);", "GUID_DC8F1E6B-BDFA-4D2B-A10C-495C5BEBB6BF", "", true, false, ">=5.08"));
            // Same one-row-per-integration rule for SFTP connections.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP ADD CONSTRAINT PECINTSFT_IDINT_UK UNIQUE (ID_INTEGRACAO);", "GUID_3531A80F-1D47-4173-AFB6-8F41C45AB89A", "", true, false, ">=5.08"));
            // Menu 60756 under 60700.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA) VALUES (60756, 60700, " +
                                                  " 'Parâm. Conciliação Extrato Bancário 2.0', 'F', 'S', 'C');", "GUID_3389F3BA-6A6F-4C7F-9CD5-7AC0F5A5A69B", "", false, false, ">=5.08"));
            // Removes the two TOY_LISTA_EVENTOS foreign keys first, then their indexes in both
            // dialects, then the four columns.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS DROP CONSTRAINT TOYLISEVE_FATMOVCAPA_FK;",
                                                  "GUID_1C85949F-E41E-4323-B49D-4F0510540C41", "", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS DROP CONSTRAINT TOYLISEVE_FATTIPTRAN_FK;",
                                                  "GUID_9773AE1D-873B-4EA9-AA2B-C327DD19D8A5", "", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX TOYLISEVE_FATMOVCAPA_FK_I;", "GUID_57F25A11-A807-47BB-9B95-08B51164CE13", "ORACLE", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX TOYLISEVE_FATMOVCAPA_FK_I ON TOY_LISTA_EVENTOS;", "GUID_57F25A11-A807-47BB-9B95-08B51164C999", "SQLSERVER", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX TOYLISEVE_FATTIPTRAN_FK_I;", "GUID_FC3C5D38-A2D3-42A5-86DD-05BB1E6BC892", "ORACLE", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("DROP INDEX TOYLISEVE_FATTIPTRAN_FK_I ON TOY_LISTA_EVENTOS;", "GUID_FC3C5D38-A2D3-42A5-86DD-05BB1E6BC999", "SQLSERVER", true, true, ">=5.08"));
            // With the keys and indexes gone, the columns can be dropped along with their data.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS DROP COLUMN NUMERO_NOTA_FISCAL;", "GUID_EEFD6B6A-4353-4106-ABAC-E6E5A15005DA", "", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS DROP COLUMN SERIE_NOTA_FISCAL;", "GUID_96C2A848-46FD-446D-AEA5-393BAE1541CA", "", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS DROP COLUMN TIPO_TRANSACAO;", "GUID_FF61068F-4917-42ED-A75E-BDBD6D3CAA83", "", true, true, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE TOY_LISTA_EVENTOS DROP COLUMN CONTADOR;", "GUID_8F5DA69B-943F-4939-A915-43DB3A91E308", "", true, true, ">=5.08"));
            // Same names and types as the columns just removed from TOY_LISTA_EVENTOS, with no
            // index or key here.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE CAC_ATIVIDADE ADD NUMERO_NOTA_FISCAL NUMBER(12,0);", "GUID_C2C837C0-A8A6-4DA3-9C72-E527F97A057F", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE CAC_ATIVIDADE ADD SERIE_NOTA_FISCAL VARCHAR2(5);", "GUID_00412D0C-0EB3-467A-BED7-A5E7B54197F8", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE CAC_ATIVIDADE ADD TIPO_TRANSACAO VARCHAR2(3);", "GUID_BACF6BA1-D3BC-4757-9415-0EAAF7B0A7F9", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE CAC_ATIVIDADE ADD CONTADOR NUMBER(5, 0);", "GUID_2AEC43F6-D6C8-40AD-9A71-DCD5AD220F33", "", true, false, ">=5.08"));
            // Two-character nullable column, no default.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_TIPO_TRANSACAO ADD COD_SIT VARCHAR2(2);", "GUID_32028CF1-0E33-453D-BDF3-F9C3EAA04E2A", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE ILS_PPSVW_XML ADD STATUS CHAR (1);", "GUID_DBBDC8AB-5FD6-48B7-8A83-EA4FE7EF2BEA", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GER_PARAMETRO_PPS ADD PPSO_SALEFEEDBACK_ID NUMBER(15,0);", "GUID_75D421C9-A52A-4671-8A02-F9C8E24D3E8E", "", true, false, ">=5.08"));
            // The comment lists NULL as a state, and the CHECK below accepts 'A', 'E' and NULL.
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN ILS_PPSVW_XML.STATUS IS 'NULL -> Padrão A -> Aguarda reenvio E -> Enviado'", 
                "GUID_64DD0841-C913-4735-A8C6-7E01D1231071", "ORACLE", false, false, ">=5.08"));
            // Existing rows are NULL after the ADD, so the constraint validates.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE ILS_PPSVW_XML ADD CONSTRAINT ILSPPSXML_PPSO_CK CHECK (STATUS IN ('A', 'E'));", "GUID_8EBB2F13-17AB-4AB8-8AEF-3FF496AE5BA2", "", true, false, ">=5.08"));
            // Target of the band migration below. Its columns are declared in the order COD_REGRA,
            // TIPO_REGRA, FAIXA_ORDEM, INICIO, FIM, PERCENTUAL, VALOR, PERC_PECA_OFI,
            // PERC_SERVICO_OFI, which the INSERTs without a column list depend on.
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE TABLE MCC_REGRA_FAIXA (COD_REGRA NUMBER(5,0) NOT NULL, TIPO_REGRA CHAR (1) NOT NULL, FAIXA_ORDEM NUMBER(10,0) NOT NULL, INICIO NUMBER(11,2) NOT NULL, "+ 
                                                  " FIM NUMBER(11,2) NOT NULL, PERCENTUAL NUMBER(11,2) , VALOR NUMBER(11,2), PERC_PECA_OFI NUMBER(11,2), PERC_SERVICO_OFI NUMBER(11,2));", 
                                                  "GUID_FA577E4F-DFD1-45E9-9B03-0666D66A71C8", "", true, false, ">=5.08"));
            // One row per rule code, kind letter and band number. The letter keeps equal COD_REGRA
            // values from different source tables apart.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE MCC_REGRA_FAIXA " +
                                                  " ADD CONSTRAINT MCCREGFAI_PK PRIMARY KEY (COD_REGRA, TIPO_REGRA, FAIXA_ORDEM);", "GUID_92A1FE54-0CC1-4FAD-8761-9008BBCD0B41", "", true, false, ">=5.08"));
            // Turns the six band column groups of MCC_REGRA_PECA into rows, one INSERT per band. A
            // band is copied only when its start is not 0. Example: FAIXA1_INI 0 and FAIXA2_INI
            // 100 give one row, FAIXA_ORDEM 2. Band 1 is skipped even if FAIXA1_FIM is set. VALOR
            // is 0.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'P' TIPO_REGRA, 1 FAIXA_ORDEM, FAIXA1_INI INICIO, FAIXA1_FIM FIM, PER_FAIXA1 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_PECA WHERE FAIXA1_INI <> 0;", "GUID_5901A871-C97B-4FE5-901D-17F3D77ECC4B", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'P' TIPO_REGRA, 2 FAIXA_ORDEM, FAIXA2_INI INICIO, FAIXA2_FIM FIM, PER_FAIXA2 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_PECA WHERE FAIXA2_INI <> 0;", "GUID_F1FB3F0B-0BC6-41F2-ACBF-46C1A7E86150", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'P' TIPO_REGRA, 3 FAIXA_ORDEM, FAIXA3_INI INICIO, FAIXA3_FIM FIM, PER_FAIXA3 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_PECA WHERE FAIXA3_INI <> 0;", "GUID_036666B6-8815-4CF6-A808-75B34CAA18DC", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'P' TIPO_REGRA, 4 FAIXA_ORDEM, FAIXA4_INI INICIO, FAIXA4_FIM FIM, PER_FAIXA4 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_PECA WHERE FAIXA4_INI <> 0;", "GUID_14969E44-C94A-4C86-B6FC-BB3D592666A2", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'P' TIPO_REGRA, 5 FAIXA_ORDEM, FAIXA5_INI INICIO, FAIXA5_FIM FIM, PER_FAIXA5 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_PECA WHERE FAIXA5_INI <> 0;", "GUID_486E33A0-14B9-4CE6-AE4D-65B169BC5A9F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'P' TIPO_REGRA, 6 FAIXA_ORDEM, FAIXA6_INI INICIO, FAIXA6_FIM FIM, PER_FAIXA6 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_PECA WHERE FAIXA6_INI <> 0;", "GUID_DD78757C-0319-415C-A21F-880C57D04ADF", "", false, false, ">=5.08"));
            // Rows from MCC_REGRA_VEICULO ('V') copy VAL_FAIXAn into VALOR. Both workshop
            // percentages stay 0.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'V' TIPO_REGRA, 1 FAIXA_ORDEM, FAIXA1_INI INICIO, FAIXA1_FIM FIM, PER_FAIXA1 " +
                                                  " PERCENTUAL, VAL_FAIXA1 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_VEICULO WHERE FAIXA1_INI <> 0;", "GUID_D00DF550-1A48-4249-97E7-7BE347925C12", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'V' TIPO_REGRA, 2 FAIXA_ORDEM, FAIXA2_INI INICIO, FAIXA2_FIM FIM, PER_FAIXA2 " +
                                                  " PERCENTUAL, VAL_FAIXA2 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_VEICULO WHERE FAIXA2_INI <> 0;", "GUID_7D11BFF1-08DD-4003-8914-61272CE9A36D", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'V' TIPO_REGRA, 3 FAIXA_ORDEM, FAIXA3_INI INICIO, FAIXA3_FIM FIM, PER_FAIXA3 " +
                                                  " PERCENTUAL, VAL_FAIXA3 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_VEICULO WHERE FAIXA3_INI <> 0;", "GUID_79F47A04-DD4A-4149-AAD5-D3EF2E6A8D00", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'V' TIPO_REGRA, 4 FAIXA_ORDEM, FAIXA4_INI INICIO, FAIXA4_FIM FIM, PER_FAIXA4 " +
                                                  " PERCENTUAL, VAL_FAIXA4 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_VEICULO WHERE FAIXA4_INI <> 0;", "GUID_035C4283-1230-47E5-B99E-BA6DA9223D0C", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'V' TIPO_REGRA, 5 FAIXA_ORDEM, FAIXA5_INI INICIO, FAIXA5_FIM FIM, PER_FAIXA5 " +
                                                  " PERCENTUAL, VAL_FAIXA5 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_VEICULO WHERE FAIXA5_INI <> 0;", "GUID_4CE33B24-CED6-4535-93A0-67C2193D8C39", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'V' TIPO_REGRA, 6 FAIXA_ORDEM, FAIXA6_INI INICIO, FAIXA6_FIM FIM, PER_FAIXA6 " +
                                                  " PERCENTUAL, VAL_FAIXA6 VALOR , 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_VEICULO WHERE FAIXA6_INI <> 0;", "GUID_0F37970A-8DF3-4BE9-BC34-F456CB5E3F39", "", false, false, ">=5.08"));
            // Workshop rules ('O') fill the parts and service percentages. This INSERT has no
            // column list, so it matches by the position of each SELECT column, not by its alias.
            // Here VALOR is selected right after PERCENTUAL, where the table declares it.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'O' TIPO_REGRA, 1 FAIXA_ORDEM, FAIXA1_INI INICIO, FAIXA1_FIM FIM, PER_TOTAL_FAIXA1 " +
                                                  " PERCENTUAL, 0 VALOR, PER_PECA_FAIXA1 PERC_PECA_OFI, PER_SERVICO_FAIXA1 PERC_SERVICO_OFI FROM MCC_REGRA_OFICINA WHERE FAIXA1_INI <> 0;", "GUID_CB42EEA3-4377-45B9-830F-D89F615C0F4A", "", false, false, ">=5.08"));
            // Same mapping as the first 'O' entry, for band 2.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'O' TIPO_REGRA, 2 FAIXA_ORDEM, FAIXA2_INI INICIO, FAIXA2_FIM FIM, PER_TOTAL_FAIXA2 " +
                                                  " PERCENTUAL, 0 VALOR, PER_PECA_FAIXA2 PERC_PECA_OFI, PER_SERVICO_FAIXA2 PERC_SERVICO_OFI FROM MCC_REGRA_OFICINA WHERE FAIXA2_INI <> 0;", "GUID_361A0428-E8BE-4F56-8CEF-B53392443E60", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'O' TIPO_REGRA, 3 FAIXA_ORDEM, FAIXA3_INI INICIO, FAIXA3_FIM FIM, PER_TOTAL_FAIXA3 " +
                                                  " PERCENTUAL, 0 VALOR, PER_PECA_FAIXA3 PERC_PECA_OFI, PER_SERVICO_FAIXA3 PERC_SERVICO_OFI FROM MCC_REGRA_OFICINA WHERE FAIXA3_INI <> 0;", "GUID_73E73536-8439-4AD6-8CD2-B950EED70E9F", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'O' TIPO_REGRA, 4 FAIXA_ORDEM, FAIXA4_INI INICIO, FAIXA4_FIM FIM, PER_TOTAL_FAIXA4 " +
                                                  " PERCENTUAL, 0 VALOR, PER_PECA_FAIXA4 PERC_PECA_OFI, PER_SERVICO_FAIXA4 PERC_SERVICO_OFI FROM MCC_REGRA_OFICINA WHERE FAIXA4_INI <> 0;", "GUID_E3E373A0-2F96-4FF3-BD66-45BE2E5EE14B", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'O' TIPO_REGRA, 5 FAIXA_ORDEM, FAIXA5_INI INICIO, FAIXA5_FIM FIM, PER_TOTAL_FAIXA5 " +
                                                  " PERCENTUAL, 0 VALOR, PER_PECA_FAIXA5 PERC_PECA_OFI, PER_SERVICO_FAIXA5 PERC_SERVICO_OFI FROM MCC_REGRA_OFICINA WHERE FAIXA5_INI <> 0;", "GUID_7D1F806E-0206-4EC7-A501-1AE1D2148D82", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'O' TIPO_REGRA, 6 FAIXA_ORDEM, FAIXA6_INI INICIO, FAIXA6_FIM FIM, PER_TOTAL_FAIXA6 " +
                                                  " PERCENTUAL, 0 VALOR, PER_PECA_FAIXA6 PERC_PECA_OFI, PER_SERVICO_FAIXA6 PERC_SERVICO_OFI FROM MCC_REGRA_OFICINA WHERE FAIXA6_INI <> 0;", "GUID_227607EE-25C0-47A9-A477-E74C65FECB5B", "", false, false, ">=5.08"));
            // Rows from MCC_REGRA_AGENDAMENTO ('A') read VALOR_FAIXAn, a different column name
            // from the VAL_FAIXAn used for 'V'.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'A' TIPO_REGRA, 1 FAIXA_ORDEM, FAIXA1_INI INICIO, FAIXA1_FIM FIM, PER_FAIXA1 " +
                                                  " PERCENTUAL, VALOR_FAIXA1 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_AGENDAMENTO WHERE FAIXA1_INI <> 0;", "GUID_DAA6E883-38E6-4972-A816-267FAF1FD063", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'A' TIPO_REGRA, 2 FAIXA_ORDEM, FAIXA2_INI INICIO, FAIXA2_FIM FIM, PER_FAIXA2 " +
                                                  " PERCENTUAL, VALOR_FAIXA2 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_AGENDAMENTO WHERE FAIXA2_INI <> 0;", "GUID_AA85406E-7987-4487-9560-8ED25452E8DA", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'A' TIPO_REGRA, 3 FAIXA_ORDEM, FAIXA3_INI INICIO, FAIXA3_FIM FIM, PER_FAIXA3 " +
                                                  " PERCENTUAL, VALOR_FAIXA3 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_AGENDAMENTO WHERE FAIXA3_INI <> 0;", "GUID_804A3DBA-6818-4618-BC36-80EE8D412D9E", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'A' TIPO_REGRA, 4 FAIXA_ORDEM, FAIXA4_INI INICIO, FAIXA4_FIM FIM, PER_FAIXA4 " +
                                                  " PERCENTUAL, VALOR_FAIXA4 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_AGENDAMENTO WHERE FAIXA4_INI <> 0;", "GUID_554B20AE-144B-428D-AEC7-E0F51AE1B1E3", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'A' TIPO_REGRA, 5 FAIXA_ORDEM, FAIXA5_INI INICIO, FAIXA5_FIM FIM, PER_FAIXA5 " +
                                                  " PERCENTUAL, VALOR_FAIXA5 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_AGENDAMENTO WHERE FAIXA5_INI <> 0;", "GUID_ECAC1EBB-F3F4-40FC-A3E0-41ED8EB84461", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'A' TIPO_REGRA, 6 FAIXA_ORDEM, FAIXA6_INI INICIO, FAIXA6_FIM FIM, PER_FAIXA6 " +
                                                  " PERCENTUAL, VALOR_FAIXA6 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_AGENDAMENTO WHERE FAIXA6_INI <> 0;", "GUID_B583A871-1E84-4AE3-85FF-BA12A10D2471", "", false, false, ">=5.08"));
            // 'B' rows take PER_TOTAL_FAIXAn as PERCENTUAL, like 'O', but set VALOR and both
            // workshop percentages to 0.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'B' TIPO_REGRA, 1 FAIXA_ORDEM, FAIXA1_INI INICIO, FAIXA1_FIM FIM, PER_TOTAL_FAIXA1 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_BOQUETA WHERE FAIXA1_INI <> 0;", "GUID_7C327A71-CBDE-4B02-8941-9706DC9F6CF1", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'B' TIPO_REGRA, 2 FAIXA_ORDEM, FAIXA2_INI INICIO, FAIXA2_FIM FIM, PER_TOTAL_FAIXA2 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_BOQUETA WHERE FAIXA2_INI <> 0;", "GUID_AC532039-9ED9-49B3-B721-5C8DA00ACA18", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'B' TIPO_REGRA, 3 FAIXA_ORDEM, FAIXA3_INI INICIO, FAIXA3_FIM FIM, PER_TOTAL_FAIXA3 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_BOQUETA WHERE FAIXA3_INI <> 0;", "GUID_3C58E227-6466-4A32-87EA-D36AA347A077", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'B' TIPO_REGRA, 4 FAIXA_ORDEM, FAIXA4_INI INICIO, FAIXA4_FIM FIM, PER_TOTAL_FAIXA4 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_BOQUETA WHERE FAIXA4_INI <> 0;", "GUID_57C13101-2DAC-42E2-BDE1-FB2202078345", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'B' TIPO_REGRA, 5 FAIXA_ORDEM, FAIXA5_INI INICIO, FAIXA5_FIM FIM, PER_TOTAL_FAIXA5 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_BOQUETA WHERE FAIXA5_INI <> 0;", "GUID_F536A93F-7B7A-4CF0-B96D-5388C56208A3", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO MCC_REGRA_FAIXA SELECT COD_REGRA, 'B' TIPO_REGRA, 6 FAIXA_ORDEM, FAIXA6_INI INICIO, FAIXA6_FIM FIM, PER_TOTAL_FAIXA6 " +
                                                  " PERCENTUAL, 0 VALOR, 0 PERC_PECA_OFI, 0 PERC_SERVICO_OFI FROM MCC_REGRA_BOQUETA WHERE FAIXA6_INI <> 0;", "GUID_3A97CD37-ED9C-4A5D-8CD7-5954CA1BAB03", "", false, false, ">=5.08"));
            // 44903 is inserted before its three children, which use TIPO_TELA 'R' while the
            // parent uses 'O'.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN) " +
                                                  " VALUES (44903, 44870, 'Pesquisa', 'F', 'S', 'O', 'S');", 
                                                  "GUID_73096C47-737D-48AD-8089-BAED95756CC3", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN) " +
                                                  " VALUES (449031, 44903, 'Owner Feedback - Vendas', 'F', 'S', 'R', 'S');", "GUID_0D277E11-54D3-453F-A544-CE4F9C5402EF", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN) " +
                                                  " VALUES (449032, 44903, 'Owner Feedback - Serviços', 'F', 'S', 'R', 'S');", "GUID_D6ABC463-54C1-432B-8F2F-3B77CD141CE2", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, TIPO_TELA, UTILIZA_MELVELIN) " +
                                                  " VALUES (449033, 44903, 'Driver Feedback', 'F', 'S', 'R', 'S');", "GUID_5767FC25-6707-4203-B643-F9D067E598FB", "", false, false, ">=5.08"));
            // Three nullable directory columns on SCA_PARAMETRO.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_VENDAS_DIRETORIO_SFTP VARCHAR2(100);", "GUID_C2F52D2A-11D1-4713-8E9A-71825E879F17", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_OF_SERVICOS_DIRETORIO_SFTP VARCHAR2(100);", "GUID_4C0B2847-EB21-4258-BF88-E3FCD3B687F9", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_PARAMETRO ADD NPS_DF_DIRETORIO_SFTP VARCHAR2(100);", "GUID_FC376AA7-6945-400C-9010-DF6EB38010A6", "", true, false, ">=5.08"));
            // No DEFAULT here. The backfill sets 'N' on existing rows, while rows inserted later
            // stay NULL unless given a value, which the CHECK allows.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VEI_PARAMETRO ADD PERMITIR_ALT_PROPOSTA_APROVFIN CHAR (1);", "GUID_319375B5-2497-4B44-BBD5-279D38A6400B", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE VEI_PARAMETRO SET PERMITIR_ALT_PROPOSTA_APROVFIN = 'N' WHERE PERMITIR_ALT_PROPOSTA_APROVFIN IS NULL;", "GUID_76B3F887-CD92-4E62-BAEE-BE9AAEF506E4", "", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("COMMENT ON COLUMN VEI_PARAMETRO.PERMITIR_ALT_PROPOSTA_APROVFIN IS 'S -> Sim N -> Não'", "GUID_072A72E5-FAAB-4EA9-B9CB-AEFCA502EFDF", "ORACLE", false, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VEI_PARAMETRO ADD CONSTRAINT VEIPAR_PERALTPROAPRFIN_CK CHECK (PERMITIR_ALT_PROPOSTA_APROVFIN IN ('S', 'N'));", "GUID_D3876E30-77FA-48F1-9275-03B704DD7CE6", "", true, false, ">=5.08"));
            // Text up to 200 characters, nullable.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE GMA_PARAMETRO ADD TRANSACAO_PEDIDO_OBRIG VARCHAR(200);", "GUID_802DC679-9939-4EC5-BDE7-D138DD1CBE94", "", true, false, ">=5.08"));
            // Flag with DEFAULT 'N' and a backfill, without a CHECK.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_TIPO_TRANSACAO ADD VINC_DOC_FPF CHAR (1) DEFAULT 'N';", "GUID_784EE7E8-3D44-438E-BE44-1F38A6C18CED", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_TIPO_TRANSACAO SET VINC_DOC_FPF = 'N' WHERE VINC_DOC_FPF IS NULL;", "GUID_51D5CA54-43C1-4A2A-9625-C8A207827317", "", false, false, ">=5.08"));
            // NUMBER(8) with no scale, nullable.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_MOVIMENTO_CAPA ADD FORNECEDOR_FRETE NUMBER(8);", "GUID_73630819-857E-4DC9-97A2-B7C49B1B0371", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_LOCAL_OPERACAO_CWS ADD OBSERVACAO_ENVIO_NF VARCHAR2(2000);", "GUID_045BACC7-4FD0-46AB-8A4C-03A841C241DE", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE SCA_LOCAL_OPERACAO_CWS ADD OBSERVACAO_RETORNO_NF VARCHAR2(2000);", "GUID_6AB968D3-D387-462E-A359-F5D08E6D6647", "", true, false, ">=5.08"));
            // NRO_SEQ follows the same MAX+1 rule. VALOR 'N' and TIPO 'S' are literals.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_PARAM_CORINGA (NRO_SEQ,NIVEL,PARAMETRO,EMPRESA,REVENDA,TIPO,VALOR,DESCRICAO) " +
                                                  "VALUES ((SELECT COALESCE(MAX(NRO_SEQ), 0) + 1 FROM GER_PARAM_CORINGA),'B','UTILIZA-COAF',0,0,'S','N',"+
                                                "'S -> Habilita menu COAF, N -> Desabilita menu COAF');", "GUID_1D8118B6-3381-4C18-B89D-978071CC15F0", "", false, false, ">=5.08"));
            // DEFAULT plus backfill give every existing row 'N'.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE FAT_CLIENTE_PAGTO ADD PRE_LIBERADA CHAR (1) DEFAULT 'N';", "GUID_C6CB45D4-2EE9-4364-AA21-EB83F9CAF0C3", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("UPDATE FAT_CLIENTE_PAGTO SET PRE_LIBERADA = 'N' WHERE PRE_LIBERADA IS NULL;", "GUID_23EB66E4-873F-4024-9BE1-776A6E80FB8D", "", false, false, ">=5.08"));
            // Added, indexed, then linked by a three-column key to GER_DEPARTAMENTO. The new
            // column is NULL in every existing row, so the key check passes.
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VEI_PARAMETRO ADD DEPARTAMENTO_VEI_USADO NUMBER(3, 0);", "GUID_5119EEF0-97CD-4819-BACC-99ACD20E7594", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("CREATE INDEX VEIPAR_GERDEPVEIUSA_FK_I ON VEI_PARAMETRO (EMPRESA, REVENDA, DEPARTAMENTO_VEI_USADO);",
                                                  "GUID_BF5A0BFE-47F3-48E9-A24D-895AEE7F90F1", "", true, false, ">=5.08"));
            dadosRetorno.Add(new ScriptsGUIDModel("ALTER TABLE VEI_PARAMETRO ADD CONSTRAINT VEIPAR_GERDEPVEIUSA_FK FOREIGN KEY (EMPRESA, REVENDA, DEPARTAMENTO_VEI_USADO) " +
                                                  " REFERENCES GER_DEPARTAMENTO (EMPRESA, REVENDA, DEPARTAMENTO);", "GUID_C54065C0-813E-4C65-964E-D45325F9B176", "", true, false, ">=5.08"));
            // FUNCAO 938 in the FINANCEIRO module.
            dadosRetorno.Add(new ScriptsGUIDModel("INSERT INTO GER_FUNCAO (FUNCAO, DES_FUNCAO, MODULOS, ATIVO) " +
                                                  " VALUES (938, 'BLOQUEIA A INCLUSÃO DE BAIXAS DE ADIANTAMENTOS', 'FINANCEIRO', 'S');",
                                                  "GUID_FFAC1F27-AE20-4CF8-8602-2D600BCC3690", "", false, false, ">=5.08"));

            // Runs after every entry has been added, so no entry misses the assignment.
            foreach (var item in dadosRetorno)
            {
                // Gives every returned entry ">=5.15" in VersaoDB, regardless of the text passed
                // to its constructor.
                item.VersaoDB = ">=5.15";
            }

            // Returns the list built by this call, with entries in the order they were added.
            return dadosRetorno;
        }
    }
}
