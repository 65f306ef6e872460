/*
 * Keeps VEI_RENAVE_NOTAS, a queue of invoice access keys per empresa and revenda that are waiting
 * to be sent. GravarChaveNota enqueues a key, pending 'P' by default. ObterNotaEnvioChavePendente
 * lists the pending keys, and AtualizarEnvioChaveNota records each outcome with its send date. A
 * plate's row in situation 'PD' goes back to 'P' through AtualizarSituacao, and DeletaEnviNota
 * drops a plate's rows of operation type 'A'.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using System;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiRenaveNotasModulo : BaseModulo
    {
        /// <summary>
        /// Only rows still at 'P' are returned. ID comes back as IdEnvio, the value
        /// AtualizarEnvioChaveNota later takes to mark the row.
        /// </summary>
        public IList<InformacoesEnvioChave> ObterNotaEnvioChavePendente(int empresa, int revenda)
        {
            var sql = @"SELECT
                                ID AS IdEnvio,
	                            EVENTO AS Evento,
	                            PLACA AS Placa,
                                CHAVE_ACESSO AS Chave,
                                TIPO_OPERACAO AS TipoOperacao,
	                            ID_RENAVE AS IdRenave
                            FROM 
	                            VEI_RENAVE_NOTAS
                            WHERE 
	                            EMPRESA = :empresa
                            AND 
	                            REVENDA = :revenda
                            AND 
                                SITUACAO = 'P'";

            return DbContext.ObterLista<InformacoesEnvioChave>(sql, new
            {
                empresa,
                revenda
            });
        }

        public void GravarChaveNota(int empresa, int revenda, int idRenave, string placa, string tipoOperacao, string evento, string chave, string situacao = "P")
        {
            var sql = @"INSERT INTO VEI_RENAVE_NOTAS
							(ID,
                             EMPRESA,
							 REVENDA,
							 ID_RENAVE,
                             PLACA,
                             TIPO_OPERACAO,
                             EVENTO,
							 CHAVE_ACESSO,
                             SITUACAO) 
						 VALUES 
							(:id,
                             :empresa, 
							 :revenda, 
                             :idRenave,
                             :placa,
                             :tipoOperacao, 
							 :evento, 
							 :chave,
                             :situacao)";
            // A null or empty key inserts nothing and draws no ID.
            if (!String.IsNullOrEmpty(chave))
            {
                int id =
                               new FuncoesGerais().BuscaProximoNumero(1, 1, "VEI_RENAVE_NOTAS", "RENAVENOTA", 1, "", 0);
                DbContext.Execute(sql, new
                {
                    id = id,
                    empresa = empresa,
                    revenda = revenda,
                    idRenave = idRenave,
                    placa = placa,
                    tipoOperacao = tipoOperacao,
                    evento = evento,
                    chave = chave,
                    situacao = situacao
                });
            }
        }

        /// <summary>
        /// idEstoque is the row ID listed as IdEnvio. The send date is stored without the time of
        /// day.
        /// </summary>
        public void AtualizarEnvioChaveNota(int idEstoque, string situacao)
        {
            var sql = @"update 
                                VEI_RENAVE_NOTAS 
							set 
                                SITUACAO = :situacao,
                                DTA_ENVIO = :dtaEnvio
							WHERE
                                ID = :idEstoque";

            DbContext.Execute(sql, new
            {
                idEstoque = idEstoque,
                situacao = situacao,
                dtaEnvio = DateTime.Now.Date,
            });
        }

        /// <summary>
        /// Searches by plate alone, across every empresa and revenda, and keeps only rows in
        /// situation 'PD'.
        /// </summary>
        public int ObterIdNotas (string placa)
        {
            var sql = @"SELECT 
                                         ID 
                                       FROM  
                                            VEI_RENAVE_NOTAS 
                                       WHERE 
                                            PLACA = :placa 
                                       AND 
                                            SITUACAO = 'PD'";

            return DbContext.ObterScalar<int>(sql, new
            {
                placa = placa
            });
        }
        /// <summary>
        /// The ID found by ObterIdNotas picks the row; setting it back to 'P' makes
        /// ObterNotaEnvioChavePendente list it again.
        /// </summary>
        public void AtualizarSituacao(string placa)
        {
            int empresa = ObterIdNotas(placa);

            var sql = @"update 
                                    VEI_RENAVE_NOTAS 
							    set 
                                    SITUACAO = 'P'
                                WHERE
                                    ID  = :id";

            DbContext.Execute(sql, new
            {
                id = empresa,
            });
        }
        /// <summary>
        /// Matches the plate across all empresas and revendas, in any situation.
        /// </summary>
        public void DeletaEnviNota(string placa)
        {
            var sql = @"DELETE FROM VEI_RENAVE_NOTAS WHERE PLACA = :placa AND TIPO_OPERACAO = 'A'";

            DbContext.Execute(sql, new {placa});
        }
    }
}
