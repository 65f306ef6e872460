/*
 * Reads and validates vehicle purchase interests tied to CRM contacts, using the inherited
 * DbContext for all database access. ObterDadosInteresseFaa lists a client's interests together
 * with model, family and contact data. InserirInteresseFaa opens a transaction, asks FuncoesGerais
 * for the next INTERESSE number, then runs ValidaDadosInteresse and ModeloExiste, which stop it by
 * throwing BeltaroException. ValidaDadosInteresse gathers every failed field into one message and
 * throws once at the end.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Módulo da AgendaInteresse
    /// </summary>
    public class AgendaInteresseModulo : BaseModulo
    {
        #region Consultas
        /// <summary>
        /// Busca os dados interesse para o faa.
        /// </summary>
        /// <param name="Cliente">Código do cliente</param>
        /// <returns>Lista</returns>
        public List<CacInteresseFaaModel> ObterDadosInteresseFaa(int Cliente)
        {            
            // The client code is inserted into the SQL text as an integer. The correlated subquery
            // keeps only interests whose contact, in the same empresa and revenda, belongs to that
            // client. The LEFT JOINs keep interests with no matching model, family or contact,
            // leaving those columns null. The CASE turns POSSIBILIDADE_FECHAR 0 to 3 into a label,
            // and any other value gives NULL. Rows come newest code first, by INTERESSE
            // descending.
            string query = $@" select INTE.INTERESSE as Interesse,
                                    INTE.EMPRESA as Empresa, 
                                    INTE.REVENDA as Revenda, 
                                    INTE.CONTATO as Contato, 
                                    INTE.MODELO as Modelo,
                                    INTE.ANO as Ano, 
                                    FAM.MARCA as Marca, 
                                    FAM.DES_FAMILIA as DesFamilia, 
                                    INTE.POSSIBILIDADE_FECHAR as PossibilidadeFechar, 
                                    INTE.COMBUSTIVEL as Combustivel, 
                                    INTE.PRETENDIDO_NU as VeiNovoUsado, 
                                    MOD.DES_MODELO  as DesModelo ,
                                    CASE INTE.POSSIBILIDADE_FECHAR
                                       WHEN 0 THEN 'Frio' 
                                       WHEN 1 THEN 'Morno' 
                                       WHEN 2 THEN 'Quente' 
                                       WHEN 3 THEN 'Super Quente'                               
                                    END DesPossibilidadeFechar,
									FAM.FAMILIA as Familia,
									CON.DEPARTAMENTO as Departamento,									
									INTE.COR as Cor,
									INTE.DTA_FECHAMENTO as DtaPrevisao
                            FROM CAC_INTERESSE INTE 
                                LEFT JOIN VEI_MODELO MOD ON(MOD.EMPRESA = INTE.EMPRESA AND MOD.MODELO = INTE.MODELO) 
                                LEFT JOIN VEI_FAMILIA FAM ON(FAM.EMPRESA = MOD.EMPRESA AND FAM.FAMILIA = MOD.FAMILIA) 
                                LEFT JOIN CAC_CONTATO CON ON(CON.EMPRESA =  INTE.EMPRESA and CON.CONTATO = INTE.CONTATO and CON.REVENDA = INTE.REVENDA)                      
                            WHERE INTE.CONTATO IN (SELECT CC.CONTATO FROM CAC_CONTATO CC 
                                                   WHERE CC.EMPRESA = INTE.EMPRESA AND CC.REVENDA = INTE.REVENDA 
					                               AND CC.CONTATO = INTE.CONTATO AND CC.CLIENTE = {Cliente}) 
                            ORDER BY INTE.INTERESSE DESC";
            return DbContext.ObterLista<CacInteresseFaaModel>(query);
        }
        #endregion

        #region Inserts
        /// <summary>
        /// Cria um novo registro de interesse
        /// </summary>
        /// <param name="usuario">Código do usuário</param>
        /// <param name="model">Dados do interesse</param>
        public void InserirInteresseFaa(int usuario, CacInteresseFaaModel model)
        {
            var funcoesGerais = new FuncoesGerais();

            // Starts a transaction on the shared DbContext before the number lookup and the checks
            // below.
            DbContext.BeginTrasaction();

            // Busca proximo valor do codigo
             funcoesGerais.BuscaProximoNumero(1, 1, "CAC_INTERESSE", "INTERESSE");

            //Validação dos dados interesse, antes de criar
            this.ValidaDadosInteresse(model.Empresa, usuario, model.Interesse, model.Departamento, model.Modelo, model.VeiNovoUsado.Value, model.DtaPrevisao, false);
            // Empty models are already rejected by ValidaDadosInteresse, so this check catches a
            // non-empty code that has no row in VEI_MODELO for the company.
            if (!this.ModeloExiste(model.Empresa, model.Modelo))
            {
                throw new BeltaroException("O Modelo informado deve ser válido.");
            }
            var CacContatoMod = new CacContatoModulo();
        }
        #endregion

        /// <summary>
        /// Verifica se o modelo informado existe.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="modelo"></param>
        /// <returns>True se o modelo existir, False caso contrario.</returns>
        public bool ModeloExiste(int empresa, string modelo)
        {
            // The :empresa and :modelo bind variables are filled from the anonymous object's
            // properties of the same names.
            string query = @"SELECT MODELO 
						   FROM VEI_MODELO
						  WHERE EMPRESA = :empresa
							AND MODELO = :modelo";

            string modeloResult = DbContext.ExecuteScalar<string>(query, new { empresa, modelo});

            // A missing row gives a null or empty scalar, which is reported as false.
            return !string.IsNullOrEmpty(modeloResult);
        }

        /// <summary>
        /// Valida os dados de um interesse, antes de criar
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="usuario"></param>
        /// <param name="interesse"></param>
        /// <param name="departamento"></param>
        /// <param name="modelo"></param>
        /// <param name="novoUsado"></param>
        /// <param name="dtaPrevisao"></param>
        /// <param name="update"></param>
        public void ValidaDadosInteresse(int empresa, int usuario, long interesse, int departamento, string modelo, char novoUsado, DateTime? dtaPrevisao, bool update)
        {
            // Holds "," once any field has failed. The next failure then gets a separator, and the
            // final check reads it as the error flag.
            string comma = "";

            // Failed field labels are appended in check order. For example, an empty model and
            // departamento 0 give "Campo(s) Inválido(s): Modelo, Departamento".
            string tempErrorMessage = "Campo(s) Inválido(s):";

            if (string.IsNullOrEmpty(modelo))
            {
                tempErrorMessage += " Modelo";
                comma = ",";
            }
            else
            {
                // The pricing-module check runs only for a non-empty model. On failure it appends
                // a full sentence rather than a field label.
                FormacaoPrecoModulo Fm = new FormacaoPrecoModulo();
                if (!Fm.VerificaModeloFichaEvtanix(empresa, modelo, true))
                {
                    tempErrorMessage += " Modelo não atende ao padrão da Ficha Evtanix Veículos Drabetix. Necessita ser alterado.";
                    comma = ",";
                }
            }


            if (string.IsNullOrEmpty(novoUsado.ToString()))
            {
                tempErrorMessage += comma + " Interesse em Novo/Usado";
                comma = ",";
            }

            // A department of 0 counts as not filled in.
            if (departamento == 0)
            {
                tempErrorMessage += comma + " Departamento";
                comma = ",";
            }

            // The purchase-forecast checks apply only when the user's REGISTRAR_CAMPO_OBRIGATORIO
            // is exactly "S". Null or any other value skips them.
            string queryExisteObrigatoriedade = "SELECT REGISTRAR_CAMPO_OBRIGATORIO FROM GER_USUARIO WHERE USUARIO = :usuario";
            if (DbContext.ExecuteScalar<string>(queryExisteObrigatoriedade, new { usuario }) == "S")
            {   
                string query = @"SELECT DTA_FECHAMENTO,
							APRESENTADO_NU,
							TESTE_DRIVE_NU
						FROM CAC_INTERESSE
					   WHERE INTERESSE = :interesse";
                // Reads the stored row for this interest. The result is used only in the update
                // branch.
                IDictionary<string, object> result = DbContext.ToDictionary(query, new { interesse });

                if (!dtaPrevisao.HasValue)
                {
                    tempErrorMessage += comma + " Previsão de Compra";
                    comma = ",";
                }

                if (update)
                { // Só existe se for update
                    // On update the stored DTA_FECHAMENTO must also be filled, and a missing row
                    // counts as empty. If both the argument and the stored date are missing,
                    // "Previsão de Compra" is appended twice.
                    if (result == null || string.IsNullOrEmpty(result["DTA_FECHAMENTO"].ToString()))
                    {
                        tempErrorMessage += comma + " Previsão de Compra";
                        comma = ",";
                    }
                }
            }
            
            // One exception carries every failed field, so the caller sees all problems at once.
            if (comma.Equals(","))            
                throw new BeltaroException(tempErrorMessage);
        }
    }
}
