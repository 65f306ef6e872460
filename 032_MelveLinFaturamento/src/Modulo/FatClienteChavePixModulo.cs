/*
 * Stores, lists and checks a client's PIX keys in FAT_CLIENTE_CHAVE_PIX, where each row is
 * identified by client plus sequence. The insert and update paths both run ValidaCampos first.
 * ValidaCampos checks CPF/CNPJ keys, rejects duplicates through VerificarCampos and
 * VerificarChavePix, and may clear the client's existing default flag before the write. A new
 * row's sequence is taken from the shared numbering routine only after validation passes. The type
 * codes in the list query's CASE expressions are the same ones offered by DropDownClienteChavePix.
 */
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteChavePixModulo: BaseModulo
    {
        #region Consultas
        /// <summary>
        /// Returns the client's keys ordered by sequence, with readable descriptions for the key
        /// type and account type. A code not listed in a CASE yields a null description.
        /// </summary>
        public List<FatClienteChavePixModel> ObterListaDadosClienteChavePix(int? cliente)
        {

            // A missing client is rejected with HTTP 412 (PreconditionFailed) before any query
            // runs.
            if (cliente == null)
            {
                throw new BeltaroException("Cliente inválido", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            var query = @"SELECT 
                            FCCP.CLIENTE AS Cliente,
	                        FCCP.TIPO_CHAVE_PIX AS TipoChavePix,
	                        CASE
							    WHEN FCCP.TIPO_CHAVE_PIX = 'T' THEN 'Telefone'
							    WHEN FCCP.TIPO_CHAVE_PIX = 'E' THEN 'Email'
							    WHEN FCCP.TIPO_CHAVE_PIX = 'C' THEN 'CPF/CNPJ'
							    WHEN FCCP.TIPO_CHAVE_PIX = 'A' THEN 'Chave Aleatória'
							END AS DescricaoTipoChavePix,
                            FCCP.SEQUENCIA AS Sequencia,
	                        FCCP.CHAVE_PIX AS ChavePix,
                            FCCP.TIPO_CONTA_PIX AS TipoContaPix,
                            CASE
							    WHEN FCCP.TIPO_CONTA_PIX = 'P' THEN 'Própria'
							    WHEN FCCP.TIPO_CONTA_PIX = 'T' THEN 'Terceiro'
							END AS DescricaoTipoContaPix,
                            FCCP.PADRAO AS Padrao,
                            FCCP.OBSERVACAO AS Observacoes
                        FROM 
	                        FAT_CLIENTE_CHAVE_PIX FCCP
                        WHERE 
                            FCCP.CLIENTE = :cliente
                        ORDER BY 
                        	FCCP.SEQUENCIA";

            var result =  DbContext.ObterLista<FatClienteChavePixModel>(
                query,
                new
                {
                    cliente
                },
                transaction: null,
                buffered: true);

            return result;
        }

        /// <summary>
        /// Inserts a new key. A missing Padrao defaults to "N", so the row is not the default
        /// unless the caller asks for it.
        /// </summary>
        public string CadastrarDadosClienteChavePix(FatClienteChavePixModel chavePixModel)
        {
            if (chavePixModel.Padrao == null) chavePixModel.Padrao = "N";

            // Clearing Sequencia makes the validation treat the row as new: VerificarCampos adds
            // no exclusion of the row itself, and VerificarChavePix searches the key across all of
            // the client's rows.
            if (chavePixModel.Sequencia != null) chavePixModel.Sequencia = null;

            ValidaCampos(chavePixModel);

            var query = @"INSERT INTO FAT_CLIENTE_CHAVE_PIX
							(CLIENTE,
                             SEQUENCIA,
                             CHAVE_PIX,
                             TIPO_CHAVE_PIX,
                             TIPO_CONTA_PIX,
                             PADRAO,
                             OBSERVACAO) 
						 VALUES 
							(:Cliente,
                             :Sequencia, 
							 :ChavePix, 
							 :TipoChavePix, 
							 :TipoContaPix,
                             :Padrao,
                             :Observacoes)";
            // The sequence is requested only after validation succeeds, so a rejected key never
            // consumes a number.
            chavePixModel.Sequencia = new FuncoesGerais().BuscaProximoNumero(1, 1, "FAT_CLIENTE_CHAVE_PIX", "FATCLIENTECHAVEPIX");

            DbContext.Execute(
                query,
                chavePixModel,
                null, true, false);

            return "Chave PIX cadastrada.";
        }

        /// <summary>
        /// Updates the row matched by Cliente and Sequencia, so both must be set on the model.
        /// Validation runs first, which can reset the client's other default flags before this
        /// row's own Padrao is written.
        /// </summary>
        public string AtualizarDadosClienteChavePix(FatClienteChavePixModel chavePixModel)
        {
            ValidaCampos(chavePixModel);

            var query = @"UPDATE 
                           FAT_CLIENTE_CHAVE_PIX FCCP
						SET 
                           FCCP.TIPO_CHAVE_PIX = :TipoChavePix,
	                       FCCP.CHAVE_PIX = :ChavePix,
                           FCCP.TIPO_CONTA_PIX = :TipoContaPix,
                           FCCP.PADRAO = :Padrao,
                           FCCP.OBSERVACAO = :Observacoes
                        WHERE 
                            FCCP.CLIENTE = :Cliente
                        AND
                            FCCP.SEQUENCIA = :Sequencia";

            DbContext.Execute(
                query,
                chavePixModel,
                null, true, false);

            return "Chave PIX atualizada.";
        }

        /// <summary>
        /// Deletes one key by client and sequence and leaves the other rows' default flags as they
        /// are.
        /// </summary>
        public string ExcluirDadosClienteChavePix(int cliente, int sequencia)
        {
            var query = @"DELETE FROM
	                        FAT_CLIENTE_CHAVE_PIX FCCP
                        WHERE 
                            FCCP.CLIENTE = :cliente
                        AND
                            FCCP.SEQUENCIA = :sequencia";

            DbContext.Execute(
                query,
                new { cliente, sequencia },
                null, true, false);

            return "Chave PIX excluida.";
        }

        /// <summary>
        /// Builds the fixed choices for the screen: 'P' and 'T' for account type, and 'T', 'E', 'C'
        /// and 'A' for key type. The same letter 'T' means Terceiro in one list and Telefone in the
        /// other.
        /// </summary>
        public InicializaDropDownModel DropDownClienteChavePix()
        {
            var inicializa = new InicializaDropDownModel();

            inicializa.ListaTipoConta.Add(new CamposDropDownModel
            {
                Tipo = 'P',
                Descricao = "Própria"
            });

            inicializa.ListaTipoConta.Add(new CamposDropDownModel
            {
                Tipo = 'T',
                Descricao = "Terceiro"
            });

            inicializa.ListaTipoChavePix.Add(new CamposDropDownModel
            {
                Tipo = 'T',
                Descricao = "Telefone"
            });

            inicializa.ListaTipoChavePix.Add(new CamposDropDownModel
            {
                Tipo = 'E',
                Descricao = "Email"
            });

            inicializa.ListaTipoChavePix.Add(new CamposDropDownModel
            {
                Tipo = 'C',
                Descricao = "CPF/CNPJ"
            });

            inicializa.ListaTipoChavePix.Add(new CamposDropDownModel
            {
                Tipo = 'A',
                Descricao = "Chave Aleatória"
            });

            return inicializa;
        }

        /// <summary>
        /// Returns true when the key text is already used by another row of the same client. On
        /// update the stored key is read first; if it is unchanged, no search is made. For example,
        /// if row 3 holds "a@b" and the model still sends "a@b", the result is 0 and false. If the
        /// model sends "c@d", any row of the client holding "c@d" with a sequence above zero gives
        /// true.
        /// </summary>
        public bool VerificarChavePix(FatClienteChavePixModel chavePixModel)
        {
            string chavePix = null;
            var resultado = 0;

            var query = @"SELECT 
                                 FCCP.CHAVE_PIX
                            FROM 
	                            FAT_CLIENTE_CHAVE_PIX FCCP
                            WHERE 
                                FCCP.CLIENTE = :Cliente
                            AND
                                FCCP.SEQUENCIA = :Sequencia";

            if (chavePixModel.Sequencia != null)
            {
                chavePix = DbContext.Obter<string>(
                query,
                chavePixModel);
            }

            var queryCampos = @"SELECT 
                            FCCP.SEQUENCIA
                        FROM 
	                        FAT_CLIENTE_CHAVE_PIX FCCP
                        WHERE 
                            FCCP.CLIENTE = :Cliente
                        AND
                            FCCP.CHAVE_PIX = :ChavePix";

            // On insert Sequencia is null, so the key is always searched; that row does not exist
            // yet and cannot match itself.
            if (chavePixModel.Sequencia != null)
            {
                if (chavePixModel.ChavePix != chavePix)
                {
                    resultado = DbContext.ObterScalar<int>(
                        queryCampos,
                        chavePixModel);
                }
                else
                {
                    resultado = 0;
                }            
            }
            else
            {
                resultado = DbContext.ObterScalar<int>(
                    queryCampos,
                    chavePixModel);
            }

            // The scalar is the sequence of a matching row, not a count, so true also depends on
            // sequences being positive.
            if (resultado > 0)
            {
                return true;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// Returns true when another row with exactly these values already exists. Observacoes is
        /// compared only when it is filled in, so an empty note matches a row that has any note.
        /// </summary>
        public bool VerificarCampos(FatClienteChavePixModel chavePixModel)
        {

            var query = @"SELECT 
                           FCCP.SEQUENCIA
                        FROM 
	                        FAT_CLIENTE_CHAVE_PIX FCCP
                        WHERE 
                            FCCP.CLIENTE = :Cliente
                        AND
                            FCCP.CHAVE_PIX = :ChavePix
                        AND
                            FCCP.TIPO_CHAVE_PIX = :TipoChavePix
                        AND
                            FCCP.TIPO_CONTA_PIX = :TipoContaPix
                        AND
                            FCCP.PADRAO = :Padrao";

            if (!string.IsNullOrEmpty(chavePixModel.Observacoes))
            {
                query = query + " AND FCCP.OBSERVACAO = :Observacoes";
            }

            // On update the row being edited is excluded, so saving a row unchanged does not count
            // as a duplicate of itself.
            if (chavePixModel.Sequencia != null)
            {
                query = query + " AND FCCP.SEQUENCIA <> :Sequencia";
            }

            var resultado = DbContext.ObterScalar<int>(
                query,
                chavePixModel);

            if (resultado > 0)
            {
                return true;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// Returns true when at least one of the client's rows has PADRAO = 'S'.
        /// </summary>
        public bool VerificaChavePixPadrao(int cliente)
        {

            var query = @"SELECT 
                             count(FCCP.SEQUENCIA)
                        FROM 
	                        FAT_CLIENTE_CHAVE_PIX FCCP
                        WHERE 
                            FCCP.CLIENTE = :cliente
                        AND
                            FCCP.PADRAO = 'S'";

            var resultado = DbContext.ObterScalar<int>(
                query,
                new { cliente });

            if (resultado > 0)
            {
                return true;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// Sets PADRAO on every row of the client, not on a single row. ValidaCampos calls it with
        /// 'N' to clear the current default.
        /// </summary>
        public void AtualizarPadraoClienteChavePix(int cliente, char padrao)
        {
            var query = @"UPDATE 
                           FAT_CLIENTE_CHAVE_PIX FCCP
						SET 
                           FCCP.PADRAO = :padrao
                        WHERE 
                            FCCP.CLIENTE = :cliente";

            DbContext.Execute(
                query,
                new { padrao, cliente },
                null, true, false);

        }


        #endregion

        #region Metodos Auxiliares

        /// <summary>
        /// Runs the checks in a fixed order: document format, then full-row duplicate, then
        /// duplicate key, and only then the default reset. The reset writes to the table, so it
        /// must stay after every check that can throw, or a rejected save would still clear the
        /// client's default.
        /// </summary>
        private void ValidaCampos(FatClienteChavePixModel chavePixModel)
        {
            // An 11-character 'C' key is checked as a CPF and a 14-character one as a CNPJ. For
            // example, a 12-character 'C' key falls into the range check below and is refused.
            // Keys of other types skip all three length checks.
            if (chavePixModel.ChavePix.Length == 11)
            {
                if (chavePixModel.TipoChavePix == 'C')
                {
                    bool test = CNPUtils.CPFValido(chavePixModel.ChavePix);
                    if (test == false)
                    {
                        throw new BeltaroException("CPF informado inválido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
                    }
                }
            }

            if (chavePixModel.ChavePix.Length == 14)
            {
                if (chavePixModel.TipoChavePix == 'C')
                {
                    bool test = CNPUtils.CGCValido(chavePixModel.ChavePix);
                    if (test == false)
                    {
                        throw new BeltaroException("CNPJ informado inválido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
                    }
                }
            }

            if (chavePixModel.ChavePix.Length > 11 && chavePixModel.ChavePix.Length < 14)
            {
                if (chavePixModel.TipoChavePix == 'C')
                {                    
                        throw new BeltaroException("Campo CPF/CNPJ inválido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);                    
                }
            }

            if (VerificarCampos(chavePixModel)) throw new BeltaroException("Registro com os mesmos dados já existente.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            if (VerificarChavePix(chavePixModel)) throw new BeltaroException("Chave PIX já informada.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            
            // When the incoming row is marked "S" and the client already has a default, every row
            // of the client is set to 'N'. The row being saved then becomes the only default once
            // it is written.
            if(VerificaChavePixPadrao(chavePixModel.Cliente))
            {
                if(chavePixModel.Padrao == "S") 
                {
                    AtualizarPadraoClienteChavePix(chavePixModel.Cliente, 'N');
                }
            }
        }


        #endregion


    }
}
