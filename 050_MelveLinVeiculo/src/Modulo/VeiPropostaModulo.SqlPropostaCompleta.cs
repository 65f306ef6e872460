/*
 * Builds the SQL for one vehicle proposal that collects client, salesperson, vehicle, negotiation,
 * invoice, tax and test-drive data into one row of CL_-prefixed columns. The method first sets
 * three text fragments and only then evaluates the returned string, because the interpolation
 * reads their values at that moment. The query keeps the highest NUMERO_NOTA_FISCAL per EMPRESA,
 * REVENDA and CONTATO through the FMC2 grouped subquery. It joins FAT_MOVIMENTO_CAPA on that
 * number, and DEV on FATOPERACAO_ORIGINAL, for the return note. Rows come back ordered by
 * proposal, then CL_NFE_NUMERO descending.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns the full proposal query for the given brand. pMarca selects which dealer
        /// parameter table supplies CL_NUMERO_DN.
        /// </summary>
        private string GetSqlPropostaCompleta(string pMarca)
        {

            // The name is spliced directly into the SQL text, in the CL_NUMERO_DN subquery.
            string TableParametro = "";
            // Holds the database-specific expression for the padded client CPF, spliced into the
            // CL_CPFCNPJ subquery.
            string SqlCase_Cpfcnpj = "";
            // Holds the database-specific expression for the padded salesperson CPF, spliced in as
            // CL_VENDEDOR_CPF.
            string SqlCase_VendedorCpf = "";
            // The brand match is exact and case-sensitive. Only "Hyundai" and "Obvavex" set a table
            // name.
            if (pMarca == "Hyundai")
            {
                // Hyundai proposals read NUMERO_DN from HYU_PARAMETRO, matched on the proposal's
                // EMPRESA and REVENDA. The lookup is a scalar subquery, so both Oracle and SQL
                // Server raise an error when that table holds more than one row for the same pair.
                // When no row matches, CL_NUMERO_DN comes back NULL.
                TableParametro = "HYU_PARAMETRO";
            }
            // This is a separate if rather than an else-if. The two tests exclude each other,
            // because one string cannot equal both literals, so at most one assignment runs. A
            // null pMarca makes both comparisons false without throwing, since string == compares
            // by value and accepts null.
            if (pMarca == "Obvavex")
            {
                // Brand "Obvavex" takes its CL_NUMERO_DN from CHE_PARAMETRO, using the same
                // EMPRESA and REVENDA match and the hp alias as the Hyundai table. Any table used
                // here must therefore expose NUMERO_DN, EMPRESA and REVENDA columns under those
                // names.
                TableParametro = "CHE_PARAMETRO";

            }
            // Only these two fragments vary by database. Everything else in the query text is
            // shared by Oracle and SQL Server.
            if (DbContext.IsOracle())
			{
                // Oracle branch. CPF is left-padded with zeros to 11 characters. For example,
                // 1234567890 becomes '01234567890'. MAX keeps the subquery to a single value when
                // a client has several person rows.
                SqlCase_Cpfcnpj = "max(cast(lpad(FPJ.CPF, 11, 0) as varchar(14)))";
                // Salesperson CPF padded to 11 digits. It is not aggregated because it comes from
                // the joined FAT_VENDEDOR row.
                SqlCase_VendedorCpf = "lpad(E.CPF, 11, 0)";
			}
			else
			{
                // SQL Server has no LPAD, so the zeros are built with REPLICATE for 11 minus the
                // length and prepended. For example, LEN 10 gives one '0' plus '1234567890', which
                // is '01234567890'.
                SqlCase_Cpfcnpj = "max(cast(REPLICATE(0, 11 - LEN(FPJ.CPF)) + cast(FPJ.CPF as varchar(11)) as varchar(14)))";
                // Same padding as the Oracle branch, applied to the salesperson's CPF. The two
                // branches must yield the same 11-character text.
                SqlCase_VendedorCpf = "REPLICATE(0, 11 - LEN(E.CPF)) + cast(E.CPF as varchar(11))";
            }
				// Builds a single SELECT for one proposal. The caller must bind :Empresa, :Revenda
				// and :Proposta. Proposals with SITUACAO 'I' are left out. A row is kept only when
				// its vehicle has no NUMERO_NOTA_VENDA_DIRETA, or when no vehicle matches the left
				// join at all.
				return $" SELECT                                                                           \n" +
                        "                        P.PROPOSTA AS CL_PROPOSTA,                            \n" +
                        "                        P.VEICULO AS CL_VEICULO ,\n" +
                        "                        F.RENAVAM AS CL_RENAVAM,\n" +
                        $"                        (select HP.NUMERO_DN from  {TableParametro}  hp  where HP.EMPRESA = P.EMPRESA and HP.REVENDA = P.REVENDA ) AS CL_NUMERO_DN,                        \n" +
                        "                                                   ( case\n" +
                        "                                                           when(\n" +
                        "                                                               (L.fisjur = 'F')\n" +
                        "                                                               or(L.fisjur = 'O')\n" +
                        "                                                           ) then(\n" +
                        "                                                               select\n" +
                        $"                                                                   {SqlCase_Cpfcnpj}\n" +
                        "                                                               from\n" +
                        "                                                                   FAT_PESSOA_FISICA FPJ\n" +
                        "                                                               where\n" +
                        "                                                                   FPJ.cliente = L.CLIENTE\n" +
                        "                                                           )\n" +
                        "                                                           else (\n" +
                        "                                                               select\n" +
                        "                                                                   max(FPJ.CGC)\n" +
                        "                                                               from\n" +
                        "                                                                   FAT_PESSOA_JURIDICA FPJ\n" +
                        "                                                               where\n" +
                        "                                                                   FPJ.cliente = L.CLIENTE\n" +
                        "                                                           )\n" +
                        "                                                       END\n" +
                        "                                                   ) as CL_CPFCNPJ ,\n" +
                        "                                                   (\n" +
                        "                                                     case when(L.FISJUR = 'F')then '1' \n" +
                        "                                                     else '2' end  \n" +
                        "                                                   ) as CL_PESSOAFISJUR , \n" +
    $@"                                                    CASE
                                                       WHEN ((P.SITUACAO < '7') AND (FMC.STATUS = 'C')) THEN 3
					                                   when (((P.SITUACAO = '7') OR (P.SITUACAO = '9')) AND (DEV.NFE_SITUACAO IS NOT NULL) AND (V.NUMERO_NOTA_VENDA_DIRETA IS NULL)) THEN 3
                                                       WHEN P.SITUACAO = '0' THEN 1
                                                       WHEN P.SITUACAO = '1' THEN 1
                                                       WHEN P.SITUACAO = '2' THEN 1
                                                       WHEN P.SITUACAO = '5' THEN 1
                                                       WHEN P.SITUACAO = '7' THEN 2
                                                       WHEN P.SITUACAO = '8' THEN 3
                                                       WHEN P.SITUACAO = '9' THEN 2
                                                   END as CL_SITUACAO,                                                    
                                                   COALESCE(P.DTA_APROVACAO_GERENTE, P.DTA_APROVACAO_FINANCEIRO  ) AS CL_DTA_APROVACAO,   
                                                   L.CLIENTE  AS CL_COD_CLIENTE,
                                                   L.NOME AS CL_CLIENTE_NOME,
                                                   L.LOGRADOURO_ENTREGA AS CL_LOGRADOURO_ENTREGA,
                                                   L.NUMERO_ENTREGA AS CL_NUMERO_ENTREGA,
                                                   L.COMPLEMENTO_ENTREGA AS CL_COMPLEMENTO_ENTREGA,
                                                   L.BAIRRO_ENTREGA AS CL_BAIRRO_ENTREGA,
                                                   L.MUNICIPIO_ENTREGA AS CL_MUNICIPIO_ENTREGA,
                                                   L.CEP_ENTREGA AS CL_CEP_ENTREGA,
                                                   L.UF_ENTREGA AS CL_UF_ENTREGA,
					                               fpf.NACIONALIDADE AS CL_NACIONALIDADE,   
                                                   L.NOME_PAIS AS CL_NOME_PAIS,			
                                                   L.E_MAIL_CASA AS CL_E_MAIL_CASA,  
                                                   CONCAT(L.DDD_FAX, L.FAX) AS CL_FAX ,
                                                   fpf.QTD_DEPENDENTES AS CL_QTD_DEPENDENTES,
                                                   ( SELECT cp.DES_PASSATEMPO FROM CAC_PASSATEMPO cp WHERE cp.PASSATEMPO = fpf.PASSATEMPO ) AS CL_PASSATEMPO ,
                                                   ( case
                                                           when(
                                                               (L.fisjur = 'F')
                                                               or(L.fisjur = 'O')
                                                           ) then(
                                                               select
                                                                   case 
                                                                      Coalesce(max(FPJ.ESTADO_CIVIL), 9)
                                                                         WHEN 1 THEN 'Solteiro/a'
                                                                         WHEN 2  THEN 'Casado/a'
                                                                         WHEN 3 THEN 'Casado/a'
                                                                         WHEN 4 THEN 'Casado/a'
                                                                         WHEN 5 THEN 'Viuvo/a'
                                                                         WHEN 6 then 'Divorciado/a'
                                                                         WHEN 7 then 'Divorciado/a'
                                                                         WHEN 8 then 'Divorciado/a'
                                                                         WHEN 9 THEN 'Outros'
                                                                   end
                                                               from
                                                                   FAT_PESSOA_FISICA FPJ
                                                               where
                                                                   FPJ.cliente = L.CLIENTE
                                                           )
                                                           else ('Outros' )
                                                       END
                                                   ) AS CL_ESTADO_CIVIL,
                                                     ( case
                                                           when(
                                                               (L.fisjur = 'F')
                                                               or(L.fisjur = 'O')
                                                           ) then(
                                                               select
                                                                   Coalesce(max(FPJ.SEXO), 'O')
                                                               from
                                                                   FAT_PESSOA_FISICA FPJ
                                                               where
                                                                   FPJ.cliente = L.CLIENTE
                                                           )
                                                           else ('O')
                                                       END
                                                   ) AS CL_SEXO,
                                                     ( case
                                                           when(
                                                               (L.fisjur = 'F')
                                                               or(L.fisjur = 'O')
                                                           ) then(
                                                               select
                                                                   FPJ.DTA_NASCIMENTO
                                                               from
                                                                   FAT_PESSOA_FISICA FPJ
                                                               where
                                                                   FPJ.cliente = L.CLIENTE
                                                           )
                                                           else (
                                                               select
                                                                   max(FPJ.DTA_REGISTRO)
                                                               from
                                                                   FAT_PESSOA_JURIDICA FPJ
                                                               where
                                                                   FPJ.cliente = L.CLIENTE
                                                           )
                                                       END
                                                   ) AS CL_DTA_NASCIMENTO,
                                                   ( case
                                                           when(
                                                               (L.fisjur = 'F')
                                                               or(L.fisjur = 'O')
                                                           ) then(
                                                               select
                                                                   max(FPJ.IDENTIDADE)
                                                               from
                                                                   FAT_PESSOA_FISICA FPJ
                                                               where
                                                                   FPJ.cliente = L.CLIENTE
                                                           )
                                                           else (
                                                               select
                                                                   max(FPJ.INSCRICAO_ESTADUAL)
                                                               from
                                                                   FAT_PESSOA_JURIDICA FPJ
                                                               where
                                                                   FPJ.cliente = L.CLIENTE
                                                           )
                                                       END
                                                   ) AS CL_INSCRICAO_ESTADUAL_RG,
                                                   CONCAT(CAST( L.DDD_TELEFONE AS varchar(3)), CAST(L.TELEFONE AS varchar(9)))  AS CL_TELEFONE, 
                                                   CONCAT(CAST( L.DDD_TELEFONE AS varchar(3)), CAST(L.TELEFONE AS varchar(9)))  AS CL_TELEFONE_1, 
                                                   CONCAT(CAST( L.DDD_CELULAR  AS varchar(3)), CAST(L.CELULAR  AS varchar(12))) AS CL_CELULAR,                                                   
                                                   CASE fpf.FORMACAO_ACADEMICA 
                                                        WHEN 1 THEN 'Fundamental'
														WHEN 2 THEN 'Nivel Médio'
														WHEN 3 THEN 'Superior Incompleto'
														WHEN 4 THEN 'Superior Completo'
														WHEN 5 THEN 'Pós-Graduado'
														WHEN 6 THEN 'Mestrado'
														WHEN 7 THEN 'Doutorado'
														WHEN 8 THEN 'Pós-Doutorado'
														ELSE 'Outros' END  AS CL_FORMACAO_ACADEMICA,  
                                                   E.VENDEDOR as CL_COD_VENDEDOR,
                                                   E.NOME AS CL_VENDEDOR_NOME ,
                                                   E.EMAIL AS CL_VENDEDOR_EMAIL,
                                                   {SqlCase_VendedorCpf} AS CL_VENDEDOR_CPF,   
                                                   N.VAL_VEICULO AS CL_VAL_VEICULO ,
                                                   CASE N.APR_GERENCIAL
                                                        WHEN 'A' THEN N.DTA_APR_GERENCIAL
                                                        ELSE null END AS CL_DTA_APR_GERENCIAL, 
                                                   (SELECT gr.CNPJ FROM GER_REVENDA gr WHERE gr.EMPRESA = P.EMPRESA AND gr.REVENDA= P.REVENDA) AS CL_EMIT_CNPJ,
                                                   (SELECT gr.RAZAO_SOCIAL  FROM GER_REVENDA gr WHERE gr.EMPRESA = P.EMPRESA AND gr.REVENDA = P.REVENDA) AS CL_EMIT_NAME,
                                                   (SELECT gr.INSC_ESTADUAL FROM GER_REVENDA gr WHERE gr.EMPRESA = P.EMPRESA AND gr.REVENDA= P.REVENDA) AS CL_EMIT_INSC_ESTADUAL,                                                   
                                                   '3' AS DMS__c,
                                                   CASE
                                                       WHEN P.NEGOCIACAO_FINAL IS NULL THEN (
                                                           SELECT
                                                               SUM(VAL_PAGAMENTO)
                                                           FROM
                                                               VEI_PAGAMENTO
                                                           WHERE
                                                               EMPRESA = P.EMPRESA
                                                               AND REVENDA = P.REVENDA
                                                               AND PROPOSTA = P.PROPOSTA
                                                               AND NEGOCIACAO = 1
                                                       )
                                                       ELSE(
                                                           SELECT
                                                               SUM(VAL_PAGAMENTO)
                                                           FROM
                                                               VEI_PAGAMENTO
                                                           WHERE
                                                               EMPRESA = P.EMPRESA
                                                               AND REVENDA = P.REVENDA
                                                               AND PROPOSTA = P.PROPOSTA
                                                               AND NEGOCIACAO = P.NEGOCIACAO_FINAL
                                                       )
                                                   END AS CL_VALOR_FINAL,                                                   
                                                   N.VAL_DESCONTO AS CL_VAL_DESCONTO,                                                                  
                                                   (
                                                       case
                                                           when(P.FIRM_ORDER = 'S') then '1'
                                                           WHEN (V.NOVO_USADO = 'N') THEN '1'
                                                           ELSE '2'
                                                       END
                                                   ) AS CL_TIPO_VEICULO, 
                                                   F.CHASSI AS CL_CHASSI,  
                                                   F.PLACA AS CL_PLACA,
                                                   F.DTA_EMPLACAMENTO  AS CL_DTA_EMPLACADO,
                                                   F.KM_ATUAL AS CL_KM,
                                                   CAST(P.DTA_EMISSAO AS DATE) AS CL_DTA_CRIACAO,
                                                   case when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN v.NUMERO_NOTA_VENDA_DIRETA       else  COALESCE(DEV.NUMERO_NOTA_FISCAL, FMC.NUMERO_NOTA_FISCAL) END AS CL_NFE_NUMERO,                                                   
                                                   case when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN V.SERIE_NOTA_FISCAL_VENDA_DIRETA else  COALESCE(DEV.SERIE_NOTA_FISCAL,  FMC.SERIE_NOTA_FISCAL) END AS CL_NFE_SERIE,                                                                                                    
                                                   case when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN CAST(V.NUMERO_NOTA_VENDA_DIRETA AS VARCHAR(50)) else COALESCE(DEV.NFE_CHAVE_ACESSO, FMC.NFE_CHAVE_ACESSO)  END AS CL_NFE_CHAVE_ACESSO, 
                                                   case
                                                     when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN 'Autorizada' 
                                                     when (DEV.NFE_SITUACAO IS NOT NULL) AND (V.NUMERO_NOTA_VENDA_DIRETA IS NULL) THEN 'Devolução'
                                                     else  ( CASE 
                                                               FMC.STATUS
                                                                WHEN 'A' THEN 'Aberto'
																WHEN 'F' THEN 'Autorizada'		
                                                                WHEN 'C' THEN 'Cancelada'
                                                               else FMC.STATUS end)
                                                   END AS CL_NFE_STATUS,                                                    
                                                   FMC.VAL_BASE_ICMS AS CL_CALC_BASE_ICMS, 
                                                   FMC.VAL_ICMS  AS CL_VAL_ICMS, 
                                                   FMC.VAL_FRETE AS CL_VAL_FRETE,
                                                   FMC.VAL_SEGURO AS CL_VAL_SEGURO,
                                                   FMC.IMPOSTO_IMPORTACAO AS CL_IMPOSTO_IMPORTACAO,
                                                   FMC.VAL_PIS AS CL_VAL_PIS,
                                                   FMC.VAL_COFINS AS CL_VAL_COFINS,   
                                                   (COALESCE( FMC.VAL_ICMS_RETIDO ,0)  +  COALESCE(FMC.VAL_PIS,0) +  COALESCE(FMC.VAL_COFINS,0) +  COALESCE(FMC.VAL_ICMS ,0)) AS CL_PROD_QUANTIA_TRIB,
                                                   case when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN N.VAL_VEICULO else FMC.TOT_NOTA_FISCAL END AS CL_TOT_NOTA_FISCAL, 
                                                   P.OBSERVACAO AS CL_OBSERVACAO,   
                                                   F.MOTOR AS CL_MOTOR,
                                                   F.POTENCIA_MOTOR AS CL_PONTENCIA_MOTOR, 
                                                   F.CILINDRADA AS CL_CILINDRADA,   
                                                   F.ANO_FABRICACAO AS CL_ANO_FABRICACAO,
                                                   F.ANO_MODELO AS CL_ANO_MODELO, 
                                                   ( SELECT COALESCE( sum(VAN.VAL_ACESSORIO),0 ) FROM  VEI_ACESSORIO_NEGOCIACAO VAN WHERE VAN.EMPRESA = N.EMPRESA AND VAN.REVENDA = N.REVENDA  AND VAN.PROPOSTA = N.PROPOSTA AND VAN.NEGOCIACAO = N.NEGOCIACAO) AS CL_NFE_ACESSORIOS_VAL,
                                                   (CASE WHEN EXISTS( (SELECT
						                                				VAT.CONTATO 
						                                			FROM
						                                				CAC_CONTATO CC
						                                			LEFT JOIN CAC_INTERESSE CI
						                                				ON
						                                				(CC.EMPRESA = CI.EMPRESA)
						                                				AND (CC.REVENDA = CI.REVENDA)
						                                				AND (CC.CONTATO = CI.CONTATO)
						                                			LEFT OUTER JOIN FAT_CLIENTE CLI
							                                			ON
							                                			(CLI.CLIENTE = CC.CLIENTE)
						                                			LEFT OUTER JOIN FAT_PESSOA_FISICA FPF                     
							                                			ON
							                                			(CLI.CLIENTE = FPF.CLIENTE)
						                                			LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ                   
							                                			ON
							                                			(CLI.CLIENTE = FPJ.CLIENTE)
						                                			LEFT OUTER JOIN VEI_MODELO MOL  
							                                			ON
							                                			(MOL.EMPRESA = CC.EMPRESA)
						                                				AND (MOL.Modelo = CI.MODELO)
						                                			LEFT OUTER JOIN VEI_AGENDA_TESTDRIVE VAT
						                                				ON (VAT.EMPRESA = CC.EMPRESA
						                                				AND VAT.REVENDA = CC.REVENDA
						                                				AND VAT.CONTATO = CC.CONTATO
						                                				AND VAT.CLIENTE = CC.CLIENTE
						                                				AND VAT.SITUACAO = 'F')
						                                			WHERE
						                                				CC.EMPRESA = P.EMPRESA 
						                                				AND CC.REVENDA = P.REVENDA 
						                                				AND CC.CLIENTE = C.CLIENTE 
						                                				AND CI.MODELO = V.MODELO 
						                                				AND VAT.DTA_AGENDAMENTO is not null )                                                                                                                                                               
                                                      ) THEN 1 ELSE 0 END  ) AS CL_TESTEDRIVE_FEITO,
						                        	   (SELECT
						                        			max(VAT.DTA_AGENDAMENTO)
						                        		FROM
						                        			CAC_CONTATO CC
						                        		LEFT JOIN CAC_INTERESSE CI
						                        			ON
						                        			(CC.EMPRESA = CI.EMPRESA)
						                        			AND (CC.REVENDA = CI.REVENDA)
						                        			AND (CC.CONTATO = CI.CONTATO)
						                        		LEFT OUTER JOIN FAT_CLIENTE CLI
							                        			ON
							                        			(CLI.CLIENTE = CC.CLIENTE)
						                        		LEFT OUTER JOIN FAT_PESSOA_FISICA FPF                     
							                        			ON
							                        			(CLI.CLIENTE = FPF.CLIENTE)
						                        		LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ                   
							                        			ON
							                        			(CLI.CLIENTE = FPJ.CLIENTE)
						                        		LEFT OUTER JOIN VEI_MODELO MOL  
							                        			ON
							                        			(MOL.EMPRESA = CC.EMPRESA)
						                        			AND (MOL.Modelo = CI.MODELO)
						                        		LEFT OUTER JOIN VEI_AGENDA_TESTDRIVE VAT
							                        			ON (VAT.EMPRESA = CC.EMPRESA
							                        			AND VAT.REVENDA = CC.REVENDA
							                        			AND VAT.CONTATO = CC.CONTATO
							                        			AND VAT.CLIENTE = CC.CLIENTE
							                        			AND VAT.SITUACAO = 'F')
						                        		WHERE
						                        			CC.EMPRESA = P.EMPRESA 
						                        			AND CC.REVENDA = P.REVENDA 
						                        			AND CC.CLIENTE = C.CLIENTE 
						                        			AND CI.MODELO = V.MODELO 
						                        			AND VAT.DTA_AGENDAMENTO is not null                                                                                                                                                                 
                                                    ) AS CL_DTA_TESTEDRIVE,
						             (SELECT GM.DES_MOTIVO 
						              FROM CAC_CONTATO_TESTDRIVE CCT 
						              JOIN GER_MOTIVO GM ON (CCT.EMPRESA = GM.EMPRESA AND CCT.REVENDA = GM.REVENDA AND CCT.MOTIVO_NAO_TESTDRIVE = GM.MOTIVO)  
						                WHERE CCT.EMPRESA  = C.EMPRESA AND
						                      CCT.REVENDA = C.REVENDA  AND
						                      CCT.CONTATO = C.CONTATO  AND
						                      CCT.DTA_HORA IS NOT NULL AND 
						                      CCT.DTA_HORA = ( SELECT max(CCT2.DTA_HORA ) FROM CAC_CONTATO_TESTDRIVE CCT2 WHERE CCT2.EMPRESA  = CCT.EMPRESA AND CCT2.REVENDA = CCT.REVENDA AND CCT2.CONTATO = CCT.CONTATO AND CCT2.DTA_HORA IS NOT NULL)
						                      ) AS CL_TESTEDRIVE_RASAO,
                                                   CASE
                                                       WHEN P.VEICULO IS NULL
                                                       OR P.VEICULO = '' THEN(
                                                           CASE
                                                               WHEN (
                                                                   SELECT
                                                                       GR.MARCA
                                                                   FROM
                                                                       GER_REVENDA GR
                                                                   WHERE
                                                                       GR.EMPRESA = P.EMPRESA
                                                                       AND GR.REVENDA = P.REVENDA
                                                               ) = 'TOYO' THEN(
                                                                   SELECT
                                                                       M.DES_MODELO
                                                                   FROM
                                                                       VEI_MODELO M,
                                                                       VEI_PEDIDO VP
                                                                   WHERE
                                                                       VP.EMPRESA = M.EMPRESA
                                                                       AND VP.MODELO = M.MODELO
                                                                       AND VP.EMPRESA = P.EMPRESA
                                                                       AND VP.REVENDA_ORIGEM = P.REVENDA
                                                                       AND VP.PEDIDO = P.PEDIDO
                                                               )
                                                               ELSE(
                                                                   SELECT
                                                                       M.DES_MODELO
                                                                   FROM
                                                                       VEI_MODELO M,
                                                                       VEI_PROPOSTA_VEICULO R
                                                                   WHERE
                                                                       R.EMPRESA = M.EMPRESA
                                                                       AND R.MODELO = M.MODELO
                                                                       AND R.EMPRESA = P.EMPRESA
                                                                       AND R.REVENDA = P.REVENDA
                                                                       AND R.PROPOSTA = P.PROPOSTA
                                                               )
                                                           END
                                                       )
                                                       ELSE(
                                                           SELECT
                                                               M.DES_MODELO
                                                           FROM
                                                               VEI_MODELO M,
                                                               VEI_VEICULO V
                                                           WHERE
                                                               V.EMPRESA = M.EMPRESA
                                                               AND V.MODELO = M.MODELO
                                                               AND V.EMPRESA = P.EMPRESA
                                                               AND V.VEICULO = P.VEICULO
                                                       )
                                                   END AS CL_VEICULO_MARCA,
                                                   CASE
                                                       WHEN P.VEICULO IS NULL
                                                       OR P.VEICULO = '' THEN (
                                                           CASE
                                                               WHEN (
                                                                   SELECT
                                                                       GR.MARCA
                                                                   FROM
                                                                       GER_REVENDA GR
                                                                   WHERE
                                                                       GR.EMPRESA = P.EMPRESA
                                                                       AND GR.REVENDA = P.REVENDA
                                                               ) = 'TOYO' THEN(
                                                                   SELECT
                                                                       VF.DES_FAMILIA
                                                                   FROM
                                                                       VEI_MODELO M,
                                                                       VEI_FAMILIA VF,
                                                                       VEI_PEDIDO VP
                                                                   WHERE
                                                                       VP.EMPRESA = M.EMPRESA
                                                                       AND VP.MODELO = M.MODELO
                                                                       AND VP.EMPRESA = P.EMPRESA
                                                                       AND VP.REVENDA_ORIGEM = P.REVENDA
                                                                       AND VP.PEDIDO = P.PEDIDO
                                                                       AND M.EMPRESA = VF.EMPRESA
                                                                       AND M.FAMILIA = VF.FAMILIA
                                                               )
                                                               ELSE(
                                                                   SELECT
                                                                       VF.DES_FAMILIA
                                                                   FROM
                                                                       VEI_MODELO M,
                                                                       VEI_FAMILIA VF,
                                                                       VEI_PROPOSTA_VEICULO R
                                                                   WHERE
                                                                       R.EMPRESA = M.EMPRESA
                                                                       AND R.MODELO = M.MODELO
                                                                       AND R.EMPRESA = P.EMPRESA
                                                                       AND R.REVENDA = P.REVENDA
                                                                       AND R.PROPOSTA = P.PROPOSTA
                                                                       AND M.EMPRESA = VF.EMPRESA
                                                                       AND M.FAMILIA = VF.FAMILIA
                                                               )
                                                           END
                                                       )
                                                       ELSE(
                                                           SELECT
                                                               VF.DES_FAMILIA
                                                           FROM
                                                               VEI_MODELO M,
                                                               VEI_FAMILIA VF,
                                                               VEI_VEICULO V
                                                           WHERE
                                                               V.EMPRESA = M.EMPRESA
                                                               AND V.MODELO = M.MODELO
                                                               AND V.EMPRESA = P.EMPRESA
                                                               AND V.VEICULO = P.VEICULO
                                                               and M.EMPRESA = VF.EMPRESA
                                                               AND M.FAMILIA = VF.FAMILIA
                                                       )
                                                   END AS CL_VEICULO_SERIE,                                                                                                                                                   
                                                   FMC.DTA_CANCELAMENTO_NOTA AS CL_DTA_CANCELAMENTO_NOTA,                                                 
                                                   COALESCE(
                                                       (
                                                           SELECT
                                                               DES_COR
                                                           FROM
                                                               VEI_COR
                                                           WHERE
                                                               EMPRESA = V.EMPRESA
                                                               AND COR = V.COR
                                                       ),
                                                       (
                                                           select
                                                               v.des_cor
                                                           from
                                                               vei_proposta_veiculo pr,
                                                               vei_cor v
                                                           where
                                                               pr.empresa = P.EMPRESA
                                                               and pr.revenda = P.REVENDA
                                                               and pr.proposta = P.PROPOSTA
                                                               and v.empresa = pr.empresa
                                                               and v.cor = pr.cor
                                                       )
                                                   ) AS CL_VEICULO_COR,
                                                   V.VAL_CUSTO_CONTABIL AS CL_VAL_CUSTO_CONTABIL,
                                                   case when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN COALESCE(V.DTA_FAT_FABRICA , V.DTA_NOTIFICACAO_CREDITO ) else FMC.DTA_DOCUMENTO END AS CL_DTA_DOCUMENTO,
                                                   case when V.NUMERO_NOTA_VENDA_DIRETA IS NOT NULL THEN COALESCE(V.DTA_FAT_FABRICA , V.DTA_NOTIFICACAO_CREDITO ) else FMC.DTA_DOCUMENTO END AS CL_DTA_VENDA,
                                                   FMC.TOT_IPI AS CL_TOT_IPI,
                                                   V.PRECO_MINIMO_COMERCIALIZACAO AS CL_PRC_MIN_COMERCIALIZACAO,
                                                   V.POSICAO_FISCAL AS CL_POSICAO_FISCAL,
                                                   V.DTA_ENTRADA_ESTOQUE AS CL_DTA_ENTRADA_ESTOQUE,
                                                   (select CST.DES_SUBTIPO 
							                        from CAC_SUBTIPO_TRAFEGO CST
							                        INNER JOIN CAC_CONTATO CC2 ON
							                        (CC2.EMPRESA = CST.EMPRESA AND
							                         CC2.ORIGEM_TRAFEGO = CST.ORIGEM_TRAFEGO AND
							                         CC2.SUBTIPO_TRAFEGO = CST.SUBTIPO)
							                        WHERE CC2.EMPRESA = C.EMPRESA
							                          AND CC2.REVENDA = C.REVENDA
							                          AND CC2.CONTATO = C.CONTATO ) AS CL_DES_SUBTIPO,						
					                               (select max(HLC.PROTOCOLO) from HYU_LEAD_CONTATO HLC where HLC.EMPRESA = C.EMPRESA and HLC.REVENDA = C.REVENDA  and HLC.CONTATO = C.CONTATO) AS CL_PROTOCOLO,
								                    c.DTA_CONTATO,
                                                    (
							                       select CASE WHEN MAX(VAE.DTA_ENTREGA_REAL) IS NOT NULL THEN 1 ELSE 0 END
						                                 from VEI_AGENDA_ENTREGA VAE
						                               WHERE VAE.EMPRESA   = P.EMPRESA 
						                                 and  VAE.REVENDA   = P.REVENDA 
						                                 and  VAE.PROPOSTA  = P.PROPOSTA
      							                	) AS CL_ENTREGA_CASA,
                                                    (
							                       select MAX(VAE.DTA_ENTREGA_REAL)
						                                 from VEI_AGENDA_ENTREGA VAE
						                               WHERE VAE.EMPRESA   = P.EMPRESA 
						                                 and  VAE.REVENDA   = P.REVENDA 
						                                 and  VAE.PROPOSTA  = P.PROPOSTA
      							                	) AS CL_DTA_ENTREGA,
                                                   V.DTA_REVISAO_ENTREGA AS CL_DTA_REVISAO_ENTREGA,
	                                                FMC.VAL_BASE_ICMS as CL_VAL_BASE_ICMS,
                                                    FMC.VAL_ICMS_RETIDO AS CL_VAL_ICMS_RETIDO, 
                                                    FMC.VAL_OUTROS_ICMS AS CL_VAL_OUTROS_ICMS,
                                                    FCO.CODIGO_LIVROFISCAL AS CL_CFOP ,
                                                    F.DTA_PRODUCAO AS CL_DT_PRODUCAO,
                                                    FCO.DES_CODFISCAL_OPERACAO AS CL_DESC_CFOP  
                                               FROM
                                                   VEI_PROPOSTA P
                                                   INNER JOIN  CAC_CONTATO C ON(P.EMPRESA = C.EMPRESA AND P.REVENDA = C.REVENDA AND P.CONTATO = C.CONTATO )
                                                   INNER JOIN FAT_VENDEDOR E ON(P.EMPRESA = E.EMPRESA AND P.REVENDA = E.REVENDA AND P.VENDEDOR = E.VENDEDOR )
                                                   INNER JOIN FAT_CLIENTE L ON(C.CLIENTE = L.CLIENTE)
                                                   LEFT JOIN  FAT_PESSOA_FISICA fpf ON(fpf.CLIENTE = L.CLIENTE)
                                                   LEFT OUTER JOIN VEI_PROPOSTA_VEICULO PV ON(PV.EMPRESA = P.EMPRESA AND PV.REVENDA = P.REVENDA AND PV.PROPOSTA = P.PROPOSTA )
                                                   LEFT OUTER JOIN VEI_VEICULO V ON(P.EMPRESA_VEICULO = V.EMPRESA) AND(P.VEICULO = V.VEICULO)
                                                   LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO F ON(V.CHASSI = F.CHASSI)
                                                   LEFT OUTER JOIN VEI_NEGOCIACAO N ON(P.EMPRESA = N.EMPRESA AND P.REVENDA = N.REVENDA AND P.PROPOSTA = N.PROPOSTA AND P.NEGOCIACAO_FINAL = N.NEGOCIACAO )
                                                   LEFT OUTER JOIN FAT_SEGMENTO S ON(S.SEGMENTO = P.SEGMENTO_VD)
                                                   LEFT OUTER JOIN CAC_FICHA FI ON( FI.EMPRESA = P.EMPRESA AND FI.REVENDA = P.REVENDA AND FI.CONTATO_PRINCIPAL = P.CONTATO )
                                                   LEFT OUTER JOIN VEI_SITUACAO VS ON(V.EMPRESA = VS.EMPRESA AND V.SITUACAO = VS.SITUACAO )
                                                   LEFT OUTER JOIN (SELECT 
                                                                      MAX(NUMERO_NOTA_FISCAL) AS NUMERO_NOTA_FISCAL, 
                                                                      EMPRESA,
                                                                      REVENDA, 
                                                                      CONTATO 
                                                                    FROM FAT_MOVIMENTO_CAPA                                                                                                                                          
                                                                    GROUP BY EMPRESA,REVENDA,CONTATO ) FMC2 
                                                                                                           ON( 
                                                                                                            FMC2.EMPRESA       = C.EMPRESA 
                                          							    and FMC2.REVENDA   = C.REVENDA                                           																												 
                                          					            and FMC2.CONTATO   = C.CONTATO  
                                          							) 							                                          					  
                                                   LEFT OUTER JOIN  FAT_MOVIMENTO_CAPA FMC  ON( FMC.EMPRESA = P.EMPRESA AND FMC.REVENDA = P.REVENDA AND FMC.CONTATO = P.CONTATO  AND FMC.NUMERO_NOTA_FISCAL= FMC2.NUMERO_NOTA_FISCAL)  
                                                   LEFT OUTER JOIN  FAT_MOVIMENTO_CAPA DEV
                                                         ON (DEV.EMPRESA     = FMC.EMPRESA and
                                                             DEV.REVENDA     = FMC.REVENDA and
                                                             DEV.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO )
                                                   LEFT JOIN FAT_MOVIMENTO_VEICULO FMV  ON (FMV.EMPRESA = FMC.EMPRESA AND FMV.REVENDA = FMC.REVENDA AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL)
                                                   LEFT JOIN FAT_CODFISCAL_OPERACAO FCO ON (FMV.EMPRESA = FCO.EMPRESA AND FMV.REVENDA = FCO.REVENDA AND FMV.CODFISCAL_OPERACAO = FCO.CODFISCAL_OPERACAO)  
                                                WHERE
                                                   P.SITUACAO <> 'I'
                                                   and P.EMPRESA  = :Empresa
                                                   and P.REVENDA  = :Revenda
                                                   AND P.PROPOSTA = :Proposta
                                                   AND v.NUMERO_NOTA_VENDA_DIRETA IS NULL                                                   
                                                ORDER BY
                                                   P.PROPOSTA ASC, CL_NFE_NUMERO DESC" ;
        }
    }
}
