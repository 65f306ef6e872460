/*
 * Builds, in a fixed order, a list of SQL statements that add columns, tables, keys, indexes and
 * constraints, document columns and write seed rows, each wrapped in a ScriptsGUIDModel with a
 * GUID_-prefixed identifier, a database tag that is empty or names one dialect, two flags and the
 * version string ">=5.08". GetLista is the single entry point: it builds every model, then sets
 * VersaoDB on each one to ">=5.19" before returning. The list order is what ties the statements
 * together: a column is added before it is commented, filled, constrained, indexed or referenced,
 * and a table is created before its key. No state is shared between calls, since each call builds
 * a new list.
 */
namespace MelveLin.Geral
{
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Updates;
    using System.Collections.Generic;
    /// <summary>
    /// Static holder with no fields; its only member returns the statement list, so nothing is
    /// cached between calls.
    /// </summary>
    public static class ScriptsAtualizacaoGUID519
    {
        /// <summary>
        /// Returns the statements in the order they must run. The third argument is "ORACLE" on
        /// every COMMENT ON COLUMN and on one insert of each dialect pair near the end, "SQLSERVER"
        /// on the other insert of each pair, and empty elsewhere. In this list the first boolean is
        /// true for exactly the ALTER TABLE and CREATE statements and false for COMMENT, UPDATE and
        /// INSERT; the second boolean is false on every entry.
        /// </summary>
        public static List<ScriptsGUIDModel> GetLista()
        {
            // Entries are appended in execution order and nothing later sorts them, so the caller
            // receives them exactly as written and moving an entry changes where it sits in that
            // sequence.
            List<ScriptsGUIDModel> lista = new();
            // Adds the flag with no default, so existing GMC_PARAMETRO rows hold NULL until the
            // UPDATE two entries below sets them to 'N'; the COMMENT between them also needs the
            // column to exist already.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD TRANSF_WEBSERVICE_GM CHAR (1);", "GUID_48D76E91-D5A0-4A77-B385-6906B0B8C4D1", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN GMC_PARAMETRO.TRANSF_WEBSERVICE_GM IS 'Transferencia Arquivos GM - S -> SIM N -> Não'", "GUID_71A56B56-3966-49D2-861D-EDA11BF6E533", "ORACLE", false, false, ">=5.08"));
            // Backfills only rows still NULL, so a rerun leaves a chosen 'S' untouched. Example:
            // rows holding NULL and 'S' end up as 'N' and 'S'.
            lista.Add(new ScriptsGUIDModel("UPDATE GMC_PARAMETRO SET TRANSF_WEBSERVICE_GM = 'N' WHERE TRANSF_WEBSERVICE_GM IS NULL;", "GUID_7EDFC801-F995-4C40-A056-3B878D9AC2E3", "", false, false, ">=5.08"));
            // Documented by the next entry as P or H; unlike the transfer flag above, no UPDATE
            // gives existing rows a value, so they stay NULL.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD TRANSM_WS_AMBIENTE CHAR (1);", "GUID_4A756D4B-54E8-4AF8-B3A6-161DF7BC239A", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN GMC_PARAMETRO.TRANSM_WS_AMBIENTE IS 'P -> Produção H -> Homologação'", "GUID_B250288F-12AB-42A9-8789-48B0F1856C1C", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD API_KEY_WS VARCHAR2(50);", "GUID_E07D6F14-2893-4B9B-8D54-7598C320A83A", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD AUTORIZACAO_WS VARCHAR2(100);", "GUID_AA39C4AE-32D9-496A-B519-651ADEDD7219", "", true, false, ">=5.08"));
            // The UPDATE right after this fills the new column only on rows where it is still
            // NULL.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD TPGUID_HOMOLOGACAO VARCHAR2(50);", "GUID_C6D24CC8-5EDF-4B92-8802-8B0CDB176E70", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE GMC_PARAMETRO SET TPGUID_HOMOLOGACAO = 'YOUR_TPGUID_HOMOLOGACAO' WHERE TPGUID_HOMOLOGACAO IS NULL;", "GUID_61A69643-5950-4977-BB82-F2D7B32C98F7", "", false, false, ">=5.08"));
            // URL_INBOUND and the three URL_OUTBOUND_* columns share the VARCHAR2(200) width and
            // receive no value in this list.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD URL_INBOUND VARCHAR2(200);", "GUID_043172B4-F9FA-4987-AAB1-4C956211A56A", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD URL_OUTBOUND_COUNT VARCHAR2(200);", "GUID_914A934B-F3EA-4D96-B83D-A0F317C98EF9", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD URL_OUTBOUND_METADATA VARCHAR2(200);", "GUID_33D3EFA9-0B09-48D3-A2BD-0E9332AC440C", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD URL_OUTBOUND_DOWNLOAD VARCHAR2(200);", "GUID_76DB194C-3B93-456B-8759-A09DE358BAED", "", true, false, ">=5.08"));
            // NUMBER(4,0) takes whole numbers of up to four digits, so 0 to 9999 when
            // non-negative; no CHECK narrows that range.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE GMC_PARAMETRO ADD HORA_DOWNLOAD_AUTOMATICO NUMBER(4,0);", "GUID_1A3FD0FC-0539-4081-A569-C2C40D4281AB", "", true, false, ">=5.08"));
            // Touches only the GER_PROJETOS row whose PROJETO is 'P789'; if that row is absent,
            // zero rows change and the statement still succeeds.
            lista.Add(new ScriptsGUIDModel("UPDATE GER_PROJETOS SET ATIVO = 'S', SITUACAO = 'L' WHERE PROJETO = 'P789';", "GUID_69C01D49-F1CC-4117-9191-A6CA9D49F311", "", false, false, ">=5.08"));
            // Unlike the GMC_PARAMETRO flags, this column is added with DEFAULT 'N', so later
            // inserts that omit it get 'N'; the UPDATE that follows still covers any existing row
            // left NULL.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD SOMAR_OUTROS_VALORES_CP CHAR (1) DEFAULT 'N';", "GUID_7E05D25D-A2C9-45BB-9D4E-8D360FD56F06", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE FIN_PARAMETRO SET SOMAR_OUTROS_VALORES_CP = 'N' WHERE SOMAR_OUTROS_VALORES_CP IS NULL;", "GUID_9CD5C7D3-F3D6-4B09-A4FD-4F382EBFF001", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FIN_PARAMETRO.SOMAR_OUTROS_VALORES_CP IS 'S -> Sim N -> Não'", "GUID_0E1B1AC7-35E1-4FDE-8614-4CE5CA188796", "ORACLE", false, false, ">=5.08"));
            // The CHECK comes after the backfill: a row holding anything other than 'S' or 'N'
            // would make the ALTER fail, while NULL passes because a CHECK that evaluates to
            // unknown is not a violation.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONSTRAINT FINPAR_SOMOUTVALCP_CK CHECK (SOMAR_OUTROS_VALORES_CP IN ('S', 'N'));", "GUID_CD1F0217-1BCA-4134-9223-602A849737C7", "", true, false, ">=5.08"));
            // Same add, backfill and comment order as the previous flag, but added without a
            // DEFAULT and with no CHECK following.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD BAIXAR_AD_BOLETO_PAGO CHAR (1);", "GUID_199E9AFB-1F4B-4850-990B-F8F7AE633CE9", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE FIN_PARAMETRO SET BAIXAR_AD_BOLETO_PAGO = 'N' WHERE BAIXAR_AD_BOLETO_PAGO IS NULL;", "GUID_130ED1C1-4BDD-4AB2-825E-BE898F3D93DD", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN FIN_PARAMETRO.BAIXAR_AD_BOLETO_PAGO IS 'S -> Sim N -> Não'", "GUID_380CD5C8-A13D-4660-84BB-371272FD1A23", "ORACLE", false, false, ">=5.08"));
            // ORIGEM_AD_PROPOSTA and FORNECEDOR_AD_PROPOSTA must exist before the indexes and
            // foreign keys further down that name them.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD ORIGEM_AD_PROPOSTA NUMBER(5);", "GUID_A5F20D03-C244-46C7-B111-754C2F93CEBA", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD FORNECEDOR_AD_PROPOSTA NUMBER(8);", "GUID_29E52A51-0C9A-411A-9980-B2871ECC1F96", "", true, false, ">=5.08"));
            // The BAIXAR_AD_* and CONTA_PAGAR_* columns are plain nullable numbers whose precision
            // differs per column; NUMBER(2,0), for example, allows at most two digits, up to 99.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD BAIXAR_AD_GRUPO NUMBER(3,0);", "GUID_6CD46066-8484-44ED-893F-6474198F4970", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD BAIXAR_AD_TRANSACAO NUMBER(3,0);", "GUID_C19CED69-50BD-40CF-98AF-BE7CEC226AFD", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD BAIXAR_AD_CAIXA NUMBER(2,0);", "GUID_8C4EAB92-C834-4A2D-A255-38A0391977EE", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD BAIXAR_AD_BANCO NUMBER(5,0);", "GUID_426D8E88-07C3-4E42-98BE-5D05A04C1C9A", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONTA_PAGAR_BANCO NUMBER(5,0);", "GUID_BAC2C7CD-D921-4591-88FB-7F107BD423F3", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONTA_PAGAR_NRO_DIAS NUMBER(2,0);", "GUID_113A7F84-8AC2-4D78-AF96-CC54530902E5", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONTA_PAGAR_DEPARTAMENTO NUMBER(3,0);", "GUID_6C53C51B-D0F5-466A-ACD6-1E280A9DABD3", "", true, false, ">=5.08"));
            // Indexes the same three columns as the foreign key added two entries later, so those
            // columns are already indexed when the constraint is created.
            lista.Add(new ScriptsGUIDModel("CREATE INDEX FINPAR_FINORIGEMADPRO_FK_I ON FIN_PARAMETRO  (EMPRESA, REVENDA, ORIGEM_AD_PROPOSTA);", "GUID_1BD30484-6ED2-4321-B948-6A7112E91744", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("CREATE INDEX FINPAR_FINFORADPRO_FK_I ON FIN_PARAMETRO  (FORNECEDOR_AD_PROPOSTA);", "GUID_BD90D6DF-08AB-4562-BCFC-1663279A5D76", "", true, false, ">=5.08"));
            // Composite foreign key: a row is checked only when all three columns are non-null, so
            // rows with ORIGEM_AD_PROPOSTA NULL pass, which is every existing row right after the
            // column is added. FIN_ORIGEM needs a primary or unique key on (EMPRESA, REVENDA,
            // ORIGEM) for the ALTER to succeed.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONSTRAINT FINPAR_FINORIGEMADPRO_FK FOREIGN KEY (EMPRESA, REVENDA, ORIGEM_AD_PROPOSTA) REFERENCES FIN_ORIGEM (EMPRESA, REVENDA, ORIGEM);", "GUID_64EE871B-BAC0-4CE0-8DB6-1119195B38CB", "", true, false, ">=5.08"));
            // Single-column key to FAT_CLIENTE.CLIENTE; NULL values are not checked, and
            // FAT_CLIENTE needs a primary or unique key on CLIENTE.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FIN_PARAMETRO ADD CONSTRAINT FINPAR_FINFORADPRO_FK FOREIGN KEY (FORNECEDOR_AD_PROPOSTA) REFERENCES FAT_CLIENTE (CLIENTE);", "GUID_517485E0-8AB7-4F4E-8A76-D1874A395C24", "", true, false, ">=5.08"));
            // Parent menu row with MENU_PAI NULL, inserted before the child row in the next entry
            // that names 320000 as its MENU_PAI. The doubled backslashes are C# escapes, so the
            // SQL text holds single backslashes.
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, DIR_TRABALHO, TIPO_TELA)  VALUES (320000, NULL, 'Fábrica Braritia', 'F', 'S', 'C:\\TEMP\\RELATORIOS', 'O');", "GUID_DCBE3C69-150F-4497-96F4-5ECE32D75845", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_MENU (MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, DIR_TRABALHO, TIPO_TELA)  VALUES (320001, 320000, 'Parâmetro E-TIM DJC', 'F', 'S', 'C:\\TEMP\\RELATORIOS', 'O');", "GUID_8D8B8AA6-EC31-4DC2-A5B6-B9867C7246C2", "", false, false, ">=5.08"));
            // Inserts one IVE_PARAMETRO row, with CUSTO_REP_SEM_IMPOSTOS 'N', for each GER_REVENDA
            // (EMPRESA, REVENDA) pair that has none yet. Example: pairs (1,1) and (1,2) with only
            // (1,1) present add just (1,2), and a second run adds nothing. Because it runs before
            // the IVE_PARAMETRO columns below, the backfill UPDATEs later in the list also reach
            // these new rows.
            lista.Add(new ScriptsGUIDModel("INSERT INTO IVE_PARAMETRO (EMPRESA, REVENDA, CUSTO_REP_SEM_IMPOSTOS) SELECT EMPRESA, REVENDA, 'N' FROM GER_REVENDA WHERE NOT EXISTS (SELECT 1 FROM IVE_PARAMETRO                  WHERE EMPRESA = GER_REVENDA.EMPRESA                  AND REVENDA = GER_REVENDA.REVENDA);", "GUID_EE879E88-434D-44FC-9EF6-DADA9D3BFB21", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE IVE_PARAMETRO ADD URL_API_GATEWAY VARCHAR2(255);", "GUID_0306A7A8-70A0-4F05-B721-0155AED48991", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN IVE_PARAMETRO.URL_API_GATEWAY IS 'URL do Endpoint para a API Gateway'", "GUID_8A21F8EE-795A-400A-8996-C70F4349DAD6", "ORACLE", false, false, ">=5.08"));
            // Fills the gateway URL only where it is NULL, which includes rows created by the
            // INSERT ... SELECT above; values set earlier are kept.
            lista.Add(new ScriptsGUIDModel("UPDATE IVE_PARAMETRO SET URL_API_GATEWAY = 'https://gateway-uat.example/' WHERE URL_API_GATEWAY IS NULL;", "GUID_2C18CCFF-E952-4D18-81AC-23113669A862", "", false, false, ">=5.08"));
            // Plain INSERT with no NOT EXISTS guard, unlike the IVE_PARAMETRO insert above, so a
            // second run tries to add 'P787' again.
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_PROJETOS (PROJETO, DESCRICAO, ISSUE, MARCA, TIPO_MARCA, TIPO, ATIVO, SITUACAO, EMPRESA_REVENDA, USUARIO, DTA_INICIAL, DTA_FINAL) VALUES ('P787', 'Integração PRIRALOR CRM API', 'AUTO-53540', 'PRIRALOR', NULL, 'M', 'S', 'H', NULL, NULL, NULL, NULL);", "GUID_56D6D438-E0E8-4A4F-A1FD-292E14E4B144", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE OFI_POLITICA_PRECO ADD PCT_SERVICOS NUMBER(10,4);", "GUID_F047339A-FB25-42E6-AD78-F614B15D362C", "", true, false, ">=5.08"));
            // Username and password columns, each VARCHAR2(50), documented by the two COMMENT
            // entries that follow them.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DCL_PARAMETRO ADD NIS_DCL_USERNAME_DMS VARCHAR2(50);", "GUID_66A1F9D8-207D-4AAF-B285-15683DA1CB8E", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE NIS_DCL_PARAMETRO ADD NIS_DCL_PASSWORD_DMS VARCHAR2(50);", "GUID_E7896352-05F5-4D6C-8A8B-9BC9A10F3149", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DCL_PARAMETRO.NIS_DCL_USERNAME_DMS IS 'USUARIO DA APLICACAO DMS'", "GUID_21021FEA-DF83-46E5-803A-BB96460010C7", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN NIS_DCL_PARAMETRO.NIS_DCL_PASSWORD_DMS IS 'SENHA DO USUARIO DA APLICACAO DMS'", "GUID_3FA76EB1-5EFD-4E5F-A9F8-F809C310A60B", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_PROJETOS (PROJETO, DESCRICAO, ISSUE, MARCA, TIPO_MARCA, TIPO, ATIVO, SITUACAO, EMPRESA_REVENDA, USUARIO, DTA_INICIAL, DTA_FINAL) VALUES ('P806', 'Transmissão OSs - Post Job Order', 'AUTO-66086', 'PRIRALOR', NULL, 'M', 'S', 'H', NULL, NULL, NULL, NULL);", "GUID_6B0FEC42-E459-4604-AD6C-451A80B803A3", "", false, false, ">=5.08"));
            // Nullable NUMBER(5,0); existing PEC_INTEGRACOES_SFTP rows get NULL because no UPDATE
            // follows.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE PEC_INTEGRACOES_SFTP ADD DIAS_RETENCAO_ARQUIVO NUMBER(5,0);", "GUID_AD67D6F6-8E97-403C-BE87-92E7C1BAF2F6", "", true, false, ">=5.08"));
            // RENNOTIA_TAG is created without a key. Its primary key is added further down, after the
            // CHECK on TIPO_TAG, and both of those need this table to exist first.
            lista.Add(new ScriptsGUIDModel("CREATE TABLE RENNOTIA_TAG (EMPRESA NUMBER(6,0) NOT NULL, REVENDA NUMBER(2,0) NOT NULL, CONTATO NUMBER(10,0) NOT NULL, RECURSO_RENNOTIA VARCHAR2(50) NOT NULL, ID_RENNOTIA VARCHAR2(50) NOT NULL, ETAG_RENNOTIA VARCHAR2(50) NOT NULL, NRO_OS NUMBER(7,0) NOT NULL, NRO_SOLICITACAO NUMBER(5), NRO_LANCAMENTO NUMBER(5), NRO_LANCAMENTO_SOL NUMBER(5), KIT NUMBER(5), TIPO_TAG CHAR (1), SEQUENCIA_RENNOTIA NUMBER(5));", "GUID_39A5B632-859C-4238-A6B8-0F60DE068C68", "", true, false, ">=5.08"));
            // Uses the same VARCHAR2(50) width as RENNOTIA_TAG.ID_RENNOTIA.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE OFI_ORDEM_SERVICO ADD ID_RENNOTIA VARCHAR2(50);", "GUID_19A41C63-1E67-4D53-AFC9-A0A5F7F2EA28", "", true, false, ">=5.08"));
            // Two S/N flags, one for trucks and one for vans; each gets a COMMENT and a CHECK
            // further down but no backfill, so existing rows stay NULL, which the CHECK accepts.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_SINC_AUTOMATICO_TRUCKS CHAR (1);", "GUID_57C3BCF7-B61E-4388-B27F-44F6996EC37B", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_SINC_AUTOMATICO_VANS CHAR (1);", "GUID_4F89BBDC-FA39-4223-A41E-352BAF43C16E", "", true, false, ">=5.08"));
            // These VARCHAR2(6) columns are later paired with EMPRESA and REVENDA in foreign keys
            // to OFI_TIPO_SERVICO, so any non-null value stored here must exist as that table's
            // TIPO_SERVICO for the same EMPRESA and REVENDA.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_TRUCKS_CIT_PADRAO VARCHAR2(6);", "GUID_E898FF32-7B1C-41AD-8BD7-1D06F9DF3817", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_VANS_CIT_PADRAO VARCHAR2(6);", "GUID_45B3584F-FFC9-4632-9D8D-6450D509527A", "", true, false, ">=5.08"));
            // The token columns are VARCHAR2(2000), the widest columns added in this list.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_TRUCKS_TOKEN VARCHAR2(2000);", "GUID_6D92B793-C4C7-4127-AE62-0B840DB13056", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_VANS_TOKEN VARCHAR2(2000);", "GUID_1F98936A-3A73-46E1-9BC1-792E5F2A0C71", "", true, false, ">=5.08"));
            // TIMESTAMP without time zone, added with no default or backfill.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_TRUCKS_HR_ENVIO_OS_ARQ TIMESTAMP;", "GUID_F7D5F406-5B5E-49B8-A332-CF4114085FFE", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD XENTRY_VANS_HR_ENVIO_OS_ARQ TIMESTAMP;", "GUID_8BC2B14B-6941-4A56-A388-4F63E2181FDB", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE FAT_VENDEDOR ADD CONSULTOR_XENTRY_RENNOTIA VARCHAR2(255);", "GUID_37674453-23A1-4B78-8B74-B96E9DA13364", "", true, false, ">=5.08"));
            // Lists the same five codes the next entry enforces: a TIPO_TAG of 'K' is accepted,
            // 'X' makes the INSERT or UPDATE fail, and NULL is allowed because the column is
            // nullable.
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_TAG.TIPO_TAG IS 'Tipo da Tag O -> O.S., R -> Reclamação (Solicitação), P -> Peça, S -> Serviço, K -> Kit'", "GUID_375FFF14-7C8E-41AE-BB4F-4823DCD6DE21", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_TAG ADD CONSTRAINT MBBTAG_TIPTAG_CK CHECK (TIPO_TAG IN ('O','R','P','S','K'));", "GUID_A31DD50A-074F-4F16-8DBC-10264DC867B8", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.XENTRY_SINC_AUTOMATICO_TRUCKS IS 'S -> Sim N -> Não'", "GUID_A3EEB5DC-1F7B-46DB-961D-110267CF9536", "ORACLE", false, false, ">=5.08"));
            // Added after the column's ADD with no backfill in between, so every existing row
            // holds NULL at this point and satisfies the CHECK.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CONSTRAINT MBBPAR_XENTRYSINCTRUCK_CK CHECK (XENTRY_SINC_AUTOMATICO_TRUCKS IN ('S','N'));", "GUID_F3EFDFC0-D332-4771-9FEC-57A816F9B729", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN RENNOTIA_PARAMETRO.XENTRY_SINC_AUTOMATICO_VANS IS 'S -> Sim N -> Não'", "GUID_3F1CCC3F-69AF-4BDE-BCE3-435B5BDA81F6", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CONSTRAINT MBBPAR_XENTRYSINCVANS_CK CHECK (XENTRY_SINC_AUTOMATICO_VANS IN ('S','N'));", "GUID_A9EA3E66-880E-4B2F-8A60-C6731BB83C3C", "", true, false, ">=5.08"));
            // The primary key is made of EMPRESA, REVENDA, CONTATO, RECURSO_RENNOTIA and ID_RENNOTIA. All
            // five columns are declared NOT NULL in the CREATE TABLE above.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_TAG ADD CONSTRAINT MBBTAG_PK PRIMARY KEY (EMPRESA, REVENDA, CONTATO, RECURSO_RENNOTIA, ID_RENNOTIA);", "GUID_C93F20F0-6F16-431B-8C30-0CF5F6CF6E53", "", true, false, ">=5.08"));
            // Each index has the same column list as the foreign key added two entries later on
            // the matching CIT_PADRAO column.
            lista.Add(new ScriptsGUIDModel("CREATE INDEX MBBPAR_OFITIPSET_FK_I ON RENNOTIA_PARAMETRO  (EMPRESA, REVENDA, XENTRY_TRUCKS_CIT_PADRAO);", "GUID_E441F083-6D16-4CC0-8C68-8770AFCE8248", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("CREATE INDEX MBBPAR_OFITIPSEV_FK_I ON RENNOTIA_PARAMETRO  (EMPRESA, REVENDA, XENTRY_VANS_CIT_PADRAO);", "GUID_30DF6F34-8DD9-4D99-8EF1-152AE518363B", "", true, false, ">=5.08"));
            // Both foreign keys point at OFI_TIPO_SERVICO (EMPRESA, REVENDA, TIPO_SERVICO); a
            // parameter row whose CIT_PADRAO column is NULL is not checked, so existing rows pass.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CONSTRAINT MBBPAR_OFITIPSET_FK FOREIGN KEY (EMPRESA, REVENDA, XENTRY_TRUCKS_CIT_PADRAO) REFERENCES OFI_TIPO_SERVICO (EMPRESA, REVENDA, TIPO_SERVICO);", "GUID_16B70A75-199C-4076-893E-DE9A2C527256", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CONSTRAINT MBBPAR_OFITIPSEV_FK FOREIGN KEY (EMPRESA, REVENDA, XENTRY_VANS_CIT_PADRAO) REFERENCES OFI_TIPO_SERVICO (EMPRESA, REVENDA, TIPO_SERVICO);", "GUID_13C87DB2-B0BC-4746-950F-3E5CA5730BF5", "", true, false, ">=5.08"));
            // Same shape as the earlier 'P789' update, here for project 'P758'; a missing row
            // changes nothing.
            lista.Add(new ScriptsGUIDModel("UPDATE GER_PROJETOS SET ATIVO = 'S', SITUACAO = 'L' WHERE PROJETO = 'P758';", "GUID_CA072189-AE75-40BC-A5E9-489F60C623CF", "", false, false, ">=5.08"));
            // Flag whose 'S' meaning is given by the next COMMENT; no CHECK or backfill follows,
            // so existing rows stay NULL.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE VWB_PARAMETRO ADD API_AUTOSERVICE_BLOQUEAR_OS CHAR (1);", "GUID_93B4AC5F-AF0D-4C72-8D67-C94C6B6FE165", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN VWB_PARAMETRO.API_AUTOSERVICE_BLOQUEAR_OS IS 'S - Bloqueia o envio da O.S. ao Frente de Caixa, caso o dados de contato do cliente não estejam completamente preenchidos.(Manutenção de Clientes > Autoservice VW)'", "GUID_213756E7-DA06-43E8-8817-1AF3810FA79E", "ORACLE", false, false, ">=5.08"));
            // This is a separate table with its own key. Its REVENDA column is NUMBER(6), while
            // RENNOTIA_TAG declares REVENDA as NUMBER(2).
            lista.Add(new ScriptsGUIDModel("CREATE TABLE RENNOTIA_XENTRY_MEASURES (EMPRESA NUMBER(6) NOT NULL, REVENDA NUMBER(6) NOT NULL, CONTATO NUMBER(10) NOT NULL, NRO_SOLICITACAO NUMBER(5) NOT NULL, TIPO_OS VARCHAR2(30), DESC_TIPO_OS VARCHAR2(100), STATUS VARCHAR2(20), ORIGEM VARCHAR2(20), IDENTIFIER NUMBER(10), NRO_OS NUMBER(7), MOTIVO_REJEICAO VARCHAR2(30), DOWN_TIME NUMBER(10), CODE_CHAVE VARCHAR2(30),  CODE_CHAVE_SCA77 VARCHAR2(30), KIT_MEASURE NUMBER(5), CODE_WORD VARCHAR2(30), COMENTARIO VARCHAR2(100), RENNOTIA_ETAG VARCHAR2(50));", "GUID_25C913CA-C8D4-4530-BF32-EA7FEB779CC7", "", true, false, ">=5.08"));
            // Four-column key: two requests with the same EMPRESA, REVENDA and CONTATO but
            // different NRO_SOLICITACAO are separate rows, while repeating all four values fails.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_XENTRY_MEASURES ADD CONSTRAINT MBBXENMEA_PK PRIMARY KEY (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO);", "GUID_4A009121-F02E-432B-B653-38E8395AA9EE", "", true, false, ">=5.08"));
            // SEQUENCIA is NUMBER(12,0) NOT NULL and becomes the sole primary key two entries
            // later; nothing in this list gives it a default or sequence, so every insert has to
            // supply it.
            lista.Add(new ScriptsGUIDModel("CREATE TABLE PRIRALOR_RETORNOS_TRANSMISSAO_OS (SEQUENCIA NUMBER(12,0) NOT NULL,  EMPRESA NUMBER(6, 0) NOT NULL,  REVENDA NUMBER(2, 0) NOT NULL, NRO_OS NUMBER(7,0) NOT NULL, STATUS_OS CHAR (1) NOT NULL, CODE_RETORNO VARCHAR2(10) NOT NULL, MSG_RETORNO VARCHAR2(500) NOT NULL, DADOS VARCHAR2(100), DEALER_CODE VARCHAR2(50), NRO_DEALER_ORDER VARCHAR2(100));", "GUID_722F4F98-975C-4FF0-9C8E-AE95596546EE", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN PRIRALOR_RETORNOS_TRANSMISSAO_OS.STATUS_OS IS 'A –> Aberta F -> Fechada C -> Cancelada'", "GUID_E40C5BD8-4945-48DB-829B-1DD2D6808425", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE PRIRALOR_RETORNOS_TRANSMISSAO_OS ADD CONSTRAINT BYDRETTRAOS_PK PRIMARY KEY (SEQUENCIA);", "GUID_8834AED8-ACF7-4B36-812D-9DAC7FAA344B", "", true, false, ">=5.08"));
            // Non-unique index ordered EMPRESA, REVENDA, NRO_OS, STATUS_OS; as a composite B-tree
            // index it also serves lookups on a leading prefix such as EMPRESA and REVENDA alone.
            lista.Add(new ScriptsGUIDModel("CREATE INDEX BYDRETTRANS_OFIORDSER_IDX ON PRIRALOR_RETORNOS_TRANSMISSAO_OS (EMPRESA, REVENDA, NRO_OS, STATUS_OS);", "GUID_183932DA-52AA-4DB6-90BE-4E88E1EF350C", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CATEGORIA_SERVICO NUMBER(2,0);", "GUID_A7499D7B-D05F-476A-B936-C28971A6FB3A", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CODIGO_TRIBUTACAO NUMBER(5,0);", "GUID_40602269-850C-41E9-882E-70A32964AB24", "", true, false, ">=5.08"));
            // Both indexes match the foreign keys two entries later, which join on EMPRESA only,
            // without REVENDA, unlike the CIT_PADRAO keys above.
            lista.Add(new ScriptsGUIDModel("CREATE INDEX MBBPAR_CATSER_FK_I ON RENNOTIA_PARAMETRO  (EMPRESA, CATEGORIA_SERVICO);", "GUID_9F43A669-23AC-4815-AC88-095B20927D8F", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("CREATE INDEX MBBPAR_CODTRI_FK_I ON RENNOTIA_PARAMETRO  (EMPRESA, CODIGO_TRIBUTACAO);", "GUID_E7642F62-445E-485E-9667-A72B6B88FAB1", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CONSTRAINT MBBPAR_CATSER_FK FOREIGN KEY (EMPRESA, CATEGORIA_SERVICO) REFERENCES OFI_CATEGORIA_SERVICO (EMPRESA, CATEGORIA_SERVICO);", "GUID_845D646B-B053-4ECF-B57B-C19E15370545", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD CONSTRAINT MBBPAR_CODTRI_FK FOREIGN KEY (EMPRESA, CODIGO_TRIBUTACAO) REFERENCES GER_CODIGO_TRIBUTACAO (EMPRESA, CODIGO_TRIBUTACAO);", "GUID_838BC3E4-F986-40B4-BEAA-C51D459B0C5E", "", true, false, ">=5.08"));
            // ORIENTACAO follows the add, comment, CHECK order; NULL passes the CHECK, so existing
            // MOB_FOTO_CAPA rows stay valid.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE MOB_FOTO_CAPA ADD ORIENTACAO CHAR (1);", "GUID_E1BA9F29-543A-47DF-830F-B6A78D3CA676", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN MOB_FOTO_CAPA.ORIENTACAO IS 'P -> Paisagem R -> Retrato'", "GUID_4D42DDF7-B975-470F-9B03-8EBBE1415BEF", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE MOB_FOTO_CAPA ADD CONSTRAINT MOBFOTCAP_ORIENTACAO_CK CHECK (ORIENTACAO IN ('P', 'R'));", "GUID_2C6F21E8-C5C0-437E-933E-0E94FB01F027", "", true, false, ">=5.08"));
            // Two more columns on the IVE_PARAMETRO rows seeded earlier; only URL_API_WORKSHOP
            // receives a backfill.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE IVE_PARAMETRO ADD SAP_WORKSHOP VARCHAR2(255);", "GUID_FB9978B9-1E05-46D8-B5B8-BB3C9EF97AA0", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN IVE_PARAMETRO.SAP_WORKSHOP IS 'Código único para identificar a empresa e revenda associada na integração dentro do API Gateway.'", "GUID_BA102A4F-B781-446A-A891-7EA888521B7E", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE IVE_PARAMETRO ADD URL_API_WORKSHOP VARCHAR2(255);", "GUID_7B4BF7E9-3659-4A88-8A72-E22A27B2D3D2", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN IVE_PARAMETRO.URL_API_WORKSHOP IS 'URL do Endpoint para a API da concessionária.'", "GUID_4AFE0B37-D5B6-4597-B0F2-03707A4D14D2", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE IVE_PARAMETRO SET URL_API_WORKSHOP = 'http://workshop-api.example:5020/dev-back/AUTO-63291' WHERE URL_API_WORKSHOP IS NULL;", "GUID_3A80B641-5D33-46E9-83A7-26AF259604DD", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD UTILIZA_GHAP CHAR (1) ;", "GUID_15CBE51B-6F50-4794-90B4-510035393F06", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN HYU_PARAMETRO.UTILIZA_GHAP IS 'S => Utiliza GHAP - Global Hyundai Aftersales Platform'", "GUID_3F42AF4D-31F3-468D-B986-46EADB6DF9D5", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_AMBIENTE CHAR (1);", "GUID_74B9A2EF-45D8-415D-A04F-1D59B307DE45", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN HYU_PARAMETRO.GHAP_AMBIENTE IS 'P -> Produção H -> Homologação'", "GUID_BD18A46B-B64D-4C91-8C58-C4ECFBAE0842", "ORACLE", false, false, ">=5.08"));
            // Eight VARCHAR2(200) columns in PROD and HOMO pairs for API URL, token URL, client
            // and secret; only the four URL columns get values below, so the client and secret
            // columns stay NULL.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_URL_API_PROD VARCHAR2(200);", "GUID_FAE2DF2A-7B20-4EC2-8DD2-C72EAF436363", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_URL_TOKEN_PROD VARCHAR2(200);", "GUID_16E16440-5710-4DC9-97B0-9AAEE3A0B387", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_CLIENT_PROD VARCHAR2(200);", "GUID_21EA5607-C6CD-44FC-BCEF-3E44EF69847C", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_SECRET_PROD VARCHAR2(200);", "GUID_641438E1-C105-475E-A35E-DF09523F19C6", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_URL_API_HOMO VARCHAR2(200);", "GUID_B2639C15-B1C1-42E7-814D-074CB12761F4", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_URL_TOKEN_HOMO VARCHAR2(200);", "GUID_AFF78428-CFEC-49BC-AA05-50673C467A51", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_CLIENT_HOMO VARCHAR2(200);", "GUID_EDBE5278-E56D-45FB-87E8-0EA4140E2909", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE HYU_PARAMETRO ADD GHAP_SECRET_HOMO VARCHAR2(200);", "GUID_36352208-5AFD-47A0-9F8C-922DD5A809A7", "", true, false, ">=5.08"));
            // Sets GHAP_AMBIENTE to 'H', the code the earlier COMMENT pairs with Homologação, on
            // rows still NULL; a row already holding 'P' is kept.
            lista.Add(new ScriptsGUIDModel("UPDATE HYU_PARAMETRO SET GHAP_AMBIENTE = 'H' WHERE GHAP_AMBIENTE IS NULL;", "GUID_256078AB-92EC-4BA6-A522-1494F767378F", "", false, false, ">=5.08"));
            // Each URL backfill is guarded by IS NULL on its own column, so the four are
            // independent and their order among themselves does not matter.
            lista.Add(new ScriptsGUIDModel("UPDATE HYU_PARAMETRO SET GHAP_URL_TOKEN_PROD = 'https://ghap-api.example:9093/services/tokenissue' WHERE GHAP_URL_TOKEN_PROD IS NULL;", "GUID_D4AC76CF-ABC0-43FC-AB05-8FFB3E40B791", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE HYU_PARAMETRO SET GHAP_URL_TOKEN_HOMO = 'http://ghap-homolog.example:9093/services/tokenissue' WHERE GHAP_URL_TOKEN_HOMO IS NULL;", "GUID_827F0BDB-DEB4-471C-9B39-C11B74BCA9DF", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE HYU_PARAMETRO SET GHAP_URL_API_PROD = 'https://ghap-api.example:9091/services/receive' WHERE GHAP_URL_API_PROD IS NULL;", "GUID_C3E05C9C-CC1A-4309-AD41-C26DA7034896", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE HYU_PARAMETRO SET GHAP_URL_API_HOMO = 'http://ghap-homolog.example:9091/services/receive' WHERE GHAP_URL_API_HOMO IS NULL;", "GUID_53369BFC-8F3A-4CB4-A8F9-BB5C4B1F4F3B", "", false, false, ">=5.08"));
            // Leaves out EMPRESA_REVENDA, USUARIO and the date columns listed in the other
            // GER_PROJETOS inserts, so those take their column defaults or NULL; ATIVO is 'N'
            // here. The DESCRICAO and ISSUE texts keep their trailing spaces.
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_PROJETOS (PROJETO, DESCRICAO, ISSUE, MARCA, TIPO_MARCA, TIPO, ATIVO, SITUACAO)  VALUES ('P786', '(HYU) P786 - GHAP - Global Hyundai Aftersales Platform ', 'AUTO-67999 ', NULL, NULL, 'M', 'N', 'H');", "GUID_6AFCA0CA-51EC-42C7-A253-3015BE323225", "", false, false, ">=5.08"));
            // GS_ID and USER_ID_CLARA are VARCHAR2(10), with no comment or constraint.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD GS_ID VARCHAR2(10);", "GUID_CC0E438F-F5E4-471A-9E8D-837570224A35", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE RENNOTIA_PARAMETRO ADD USER_ID_CLARA VARCHAR2(10);", "GUID_6A528B38-F870-448A-B3D3-FF0DAC7F2D65", "", true, false, ">=5.08"));
            // Same pattern as SOMAR_OUTROS_VALORES_CP: DEFAULT 'N', a NULL backfill, a comment,
            // then a CHECK limiting values to 'S' or 'N'.
            lista.Add(new ScriptsGUIDModel("ALTER TABLE PEC_PARAMETRO ADD IMPORTAR_SOMENTE_VALOR_XML CHAR (1) DEFAULT 'N';", "GUID_ECC6DBAC-D90C-4A64-9C8D-58B0FD20271E", "", true, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("UPDATE PEC_PARAMETRO SET IMPORTAR_SOMENTE_VALOR_XML = 'N' WHERE IMPORTAR_SOMENTE_VALOR_XML IS NULL;", "GUID_3B427737-FE02-42B7-831F-75F740E5E3E9", "", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("COMMENT ON COLUMN PEC_PARAMETRO.IMPORTAR_SOMENTE_VALOR_XML IS 'S -> Sim N -> Não'", "GUID_5919A870-D4B1-4948-9725-01F81443CC5E", "ORACLE", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("ALTER TABLE PEC_PARAMETRO ADD CONSTRAINT PECPAR_IMPSOMENTEVLRXML_CK CHECK (IMPORTAR_SOMENTE_VALOR_XML IN ('S','N'));", "GUID_DA620D13-65F7-4286-A29B-3F678B2434EE", "", true, false, ">=5.08"));
            // Each row is listed twice with identical values. The form tagged "SQLSERVER" converts
            // the date with CAST(... AS DATETIME), and the form tagged "ORACLE" uses TO_DATE with
            // format 'DD/MM/RRRR'. Each form uses syntax the other database does not accept.
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_RESPONSANSAVEL_TECNICO (UF,PRODUTO,CNPJ_BELTARO,NFE_AMBIENTE,IDCSRT,CSRT, DATA_INICIO_VIGENCIA) VALUES ('PR','D','54517628000198',1,2,'YOUR_CSRT',CAST('01/04/2025 00:00:00' AS DATETIME));", "GUID_2AB9BDA9-F22D-4BA3-8B14-902B3F3F3D6F", "SQLSERVER", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_RESPONSANSAVEL_TECNICO (UF,PRODUTO,CNPJ_BELTARO,NFE_AMBIENTE,IDCSRT,CSRT, DATA_INICIO_VIGENCIA) VALUES ('PR','D','54517628000198',1,2,'YOUR_CSRT',TO_DATE('01/04/2025', 'DD/MM/RRRR'));", "GUID_FEFEE6A8-0D41-4DBF-9A9D-A8F3E4967839", "ORACLE", false, false, ">=5.08"));
            // Second pair with the same shape, differing from the first only in CNPJ_BELTARO.
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_RESPONSANSAVEL_TECNICO (UF,PRODUTO,CNPJ_BELTARO,NFE_AMBIENTE,IDCSRT,CSRT, DATA_INICIO_VIGENCIA) VALUES ('PR','D','53464762000105',1,2,'YOUR_CSRT',CAST('01/04/2025 00:00:00' AS DATETIME));", "GUID_67F9D021-50D6-40B3-81DD-3F6C4BDE49BD", "SQLSERVER", false, false, ">=5.08"));
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_RESPONSANSAVEL_TECNICO (UF,PRODUTO,CNPJ_BELTARO,NFE_AMBIENTE,IDCSRT,CSRT, DATA_INICIO_VIGENCIA) VALUES ('PR','D','53464762000105',1,2,'YOUR_CSRT',TO_DATE('01/04/2025', 'DD/MM/RRRR'));", "GUID_12371457-4D7D-4C79-850B-9371EC2D5DAA", "ORACLE", false, false, ">=5.08"));
            // FUNCAO 1012 is inserted without a NOT EXISTS guard, so a repeat run tries to add the
            // same value again.
            lista.Add(new ScriptsGUIDModel("INSERT INTO GER_FUNCAO (FUNCAO, DES_FUNCAO, ATIVO, MODULOS) VALUES (1012, 'PERMITE HABILITAR A OPÇÃO DE APROVA AUTOMÁTICO NO CADASTRO DE CLIENTES', 'S', 'FATURAMENTO');", "GUID_D7E08C58-9C3E-4D8D-B89A-D2278CB8FC37", "", false, false, ">=5.08"));
            // Runs after every entry is built. Whatever VersaoDB each constructor set, every entry
            // returns with ">=5.19", so a per-entry value would have to be assigned after this
            // loop.
            foreach (ScriptsGUIDModel obj in lista)
            {
                // Assigning a member through the foreach variable compiles only because
                // ScriptsGUIDModel is a class (for a struct it is an error), so the change lands
                // on the objects the list holds.
                obj.VersaoDB = ">=5.19";
            }
            // Every call returns a new list of new objects, so a caller may reorder or edit it
            // without affecting later calls.
            return lista;
        }
    }
}
