/*
 * Data access for the TOY_CONTRATO_CICLO table. It offers a filtered search that joins dealer
 * parameters, person and customer data and vehicle follow-up records, plus list, single-record
 * read, insert, update and delete keyed by company, dealer and chassis. Each method builds SQL
 * with colon-named parameters and passes it through DbContext with a model or anonymous object as
 * the parameter source. The optional transaction lets callers group several writes. Write methods
 * return a status message based on the affected row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyCicloContratoModel;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculos.ConsultasRelatorios.Modulos
{
    public class ToyContratoCicloModulo : BaseModulo
    {
        public List<ToyInformacoesCicloContratoModel> SelecionarContratoCiclo(ToyContratoCicloFiltroModel toyContratoCicloFiltro)
        {
            // Documento falls back to the stored CNPJ_CPF unless only a legal-person match exists,
            // in which case CGC is used. NomeCliente takes the individual customer's name when a
            // CPF row exists and the legal-person customer's name otherwise. The ":X is null or"
            // tests make the DN and chassis filters optional, and DISTINCT drops identical rows
            // repeated by the joins.
            string sql = @" SELECT DISTINCT
                                 TP.NUMERO_DN Dealer
							    ,TCC.EMPRESA Empresa         
							    ,TCC.REVENDA Revenda        
							    ,TCC.CLIENTE Cliente         
							    ,TCC.CHASSI Chassi          
							    ,TCC.MESES  Meses         
							    ,TCC.DTA_ADESAO DtaAdesao       
							    ,TCC.DTA_CANCELAMENTO DtaCancelamento       
							    ,CASE                 
							    	WHEN FPJ.CGC IS NULL THEN 
							    		TCC.CNPJ_CPF        
							    	WHEN FPF.CPF IS NULL THEN 
							    		FPJ.CGC 
							    	ELSE               
							    		TCC.CNPJ_CPF 
							    END Documento        
							    ,CASE 
							    WHEN FPF.CPF IS NULL THEN 
							    	FCPJ.NOME 
							    ELSE
							    	FCPF.NOME 
							    END NomeCliente 
							    ,OFS.PLACA Placa
							    ,OFS.MODELO Modelo
						     FROM TOY_CONTRATO_CICLO TCC 
						     INNER JOIN TOY_PARAMETRO TP 
						     	ON  TP.EMPRESA = TCC.EMPRESA 
						     	AND TP.REVENDA = TCC.REVENDA 
					         LEFT OUTER JOIN FAT_PESSOA_FISICA FPF 
						     	ON FPF.CLIENTE = TCC.CLIENTE 
						     LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ 
						     	ON FPJ.CLIENTE = TCC.CLIENTE 
						     LEFT OUTER JOIN FAT_CLIENTE FCPF 
						     	ON FCPF.CLIENTE = FPF.CLIENTE 
						     LEFT OUTER JOIN FAT_CLIENTE FCPJ 
						     	ON FCPJ.CLIENTE = FPJ.CLIENTE 
						     LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS 
						     	ON OFS.CHASSI = TCC.CHASSI 
                             WHERE (:DN is null or TP.NUMERO_DN = :DN)
                               AND (:Chassi is null or TCC.CHASSI = :Chassi)";


            if (!string.IsNullOrEmpty(toyContratoCicloFiltro.NumeroDocumento))
            {
                // The choice depends only on string length: an 11-character value is compared with
                // CPF, and a 14-character value with CGC. Punctuation counts toward the length.
                sql += toyContratoCicloFiltro.NumeroDocumento.Length > 11 ? " AND FPJ.CGC = :NumeroDocumento " : " AND FPF.CPF = :NumeroDocumento ";
            }

            if (toyContratoCicloFiltro.DataAdesaoInicial.HasValue)
            {
                sql += " AND TCC.DTA_ADESAO >= :DataAdesaoInicial";
            }

            if (toyContratoCicloFiltro.DataAdesaoFinal.HasValue)
            {
                // The end date is moved forward one day and compared with a strict less-than, so
                // adhesions at any time on the chosen final day D still match (anything before
                // D+1). The shifted value is written back to the filter object that supplies the
                // parameters.
                toyContratoCicloFiltro.DataAdesaoFinal = toyContratoCicloFiltro.DataAdesaoFinal.Value.AddDays(1);
                sql += " AND TCC.DTA_ADESAO < :DataAdesaoFinal ";
            }

            // The filter object provides every bound parameter, including the ones appended above.
            return DbContext.ObterLista<ToyInformacoesCicloContratoModel>(sql, toyContratoCicloFiltro);
        }

        public List<ToyContratoCicloModel> ObterListaToyContratoCiclo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CLIENTE Cliente,
						CHASSI Chassi,
						MESES Meses,
						DTA_ADESAO DtaAdesao,
						DTA_CANCELAMENTO DtaCancelamento,
						CNPJ_CPF CnpjCpf
					FROM TOY_CONTRATO_CICLO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous object's lowercase property names match the :empresa and :revenda
            // placeholders.
            return DbContext.ObterLista<ToyContratoCicloModel>(sql, new { empresa, revenda }, transaction);
        }


        /// <summary>
        /// The key used here is company, dealer and chassis, taken from identificadorRegistro; the
        /// customer is not part of it.
        /// </summary>
        public ToyContratoCicloModel ObterRegistroToyContratoCiclo(ToyContratoCicloBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CLIENTE Cliente,
						CHASSI Chassi,
						MESES Meses,
						DTA_ADESAO DtaAdesao,
						DTA_CANCELAMENTO DtaCancelamento,
						CNPJ_CPF CnpjCpf
					FROM TOY_CONTRATO_CICLO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CHASSI = :Chassi";

            return DbContext.Obter<ToyContratoCicloModel>(sql, identificadorRegistro, transaction);
        }


        /// <summary>
        /// Unlike update and delete, database errors from this insert are not caught here and reach
        /// the caller unchanged.
        /// </summary>
        public string CriaRegistroToyContratoCiclo(ToyContratoCicloModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO TOY_CONTRATO_CICLO (
					EMPRESA,
					REVENDA,
					CLIENTE,
					CHASSI,
					MESES,
					DTA_ADESAO,
					DTA_CANCELAMENTO,
					CNPJ_CPF)
					VALUES (
					:Empresa,
					:Revenda,
					:Cliente,
					:Chassi,
					:Meses,
					:DtaAdesao,
					:DtaCancelamento,
					:CnpjCpf)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }


        /// <summary>
        /// Key columns can be changed too: new values come from registro, while the WHERE clause
        /// needs the Original* parameters, which the combined update model must supply from
        /// identificadorRegistro.
        /// </summary>
        public string AlteraRegistroToyContratoCiclo(ToyContratoCicloModel registro, ToyContratoCicloBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE TOY_CONTRATO_CICLO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CLIENTE = :Cliente,
						CHASSI = :Chassi,
						MESES = :Meses,
						DTA_ADESAO = :DtaAdesao,
						DTA_CANCELAMENTO = :DtaCancelamento,
						CNPJ_CPF = :CnpjCpf
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CHASSI = :OriginalChassi";

            try
            {
                if (DbContext.Execute(sql, new ToyContratoCicloUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the full original exception text appended and
                // status code 412.
                throw new ExceptionManager.BeltaroException(@"Erro ao atualizar registro na tabela 'TOY_CONTRATO_CICLO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }


        public string ExcluiRegistroToyContratoCiclo(int Empresa, int Revenda, string Chassi, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM TOY_CONTRATO_CICLO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CHASSI = :Chassi";

            try
            {
                // A model is built only to carry the three key values used by the DELETE.
                int result = DbContext.Execute(sql, new MelveLin.DTO.Models.Fabrica.Selrozo.ToyCicloContratoModel.ToyContratoCicloModel { Empresa = Empresa, Revenda = Revenda, Chassi = Chassi }, transaction);

                if (result > 0)
                {
                    // The actual affected count is reported, since the key match may remove more
                    // than one row.
                    return $"{result.ToString()} registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                throw new ExceptionManager.BeltaroException($@"Erro ao excluir registro na tabela 'TOY_CONTRATO_CICLO'." + ex.ToString(), null, 412);
            }
        }
    }
}
