/*
 * Records, updates, moves and deletes rows of OFI_RENAVE_CAPA, each row keyed by EMPRESA, REVENDA,
 * CHASSI and PLACA. GravarEntrada is the entry point for new rows: it takes the chassis from
 * OFI_FICHA_SEGUIMENTO by plate when none is given, and it uses VerificaSeExisteCadastro so that
 * no second row is inserted. The update and delete methods build their WHERE clause from whichever
 * of chassi and placa are non-empty. Each write is run through DbContext with commit set to true.
 */
namespace MelveLin.Veiculo.Modulo
{
    #region Usings

    using System;
    using Dapper;
    using Infra.Modulos;

    #endregion

    public class RenaveRelatorioModulo : BaseModulo
    {
        /// <summary>
        /// Returns the chassis stored for a plate within one empresa and revenda, so callers
        /// holding only a plate can still key a row by CHASSI.
        /// </summary>
        public string ObterChassiParaCadastro(int empresa, int revenda, string placa)
        {
            string sql = @"SELECT 
	                        CHASSI 
                        FROM 
	                        OFI_FICHA_SEGUIMENTO
                        WHERE 
	                        PLACA = :placa 
                        AND 
	                        EMPRESA = :empresa 
                        AND 
	                        REVENDA = :revenda";

            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, placa });
        }
        
        /// <summary>
        /// Inserts one row per vehicle per empresa and revenda. With transferencia 'S' the row is
        /// also stamped with today's date as DTA_SAIDA; any other value, including the default 'N'
        /// or null, leaves DTA_SAIDA null.
        /// </summary>
        public void GravarEntrada(int empresa, int revenda, string chassi, int tipoRenave, string placa, int usuario, int? idRenave, string observacao = null, char? transferencia = 'N')
        {
            if (string.IsNullOrEmpty(chassi))
            { 
                chassi = ObterChassiParaCadastro(empresa, revenda, placa);
            }

            // The first lookup filters by tipoRenave. The second passes null, so it matches a row
            // of any type. The insert therefore happens only when no row exists for this chassi
            // and placa, whatever its TIPO_RENAVE.
            if (!VerificaSeExisteCadastro(empresa, revenda, tipoRenave, chassi, placa))
            {
                DateTime? dtaSaida = null;
                if (transferencia == 'S')
                {
                    dtaSaida = DateTime.Now.Date;
                }
                var sqlCapa = @"INSERT INTO OFI_RENAVE_CAPA
							(EMPRESA,
                             REVENDA,
                             CHASSI,
							 TIPO_RENAVE,
							 DTA_CRIACAO, 
							 PLACA,
							 USUARIO,
                             OBSERVACAO,
                             ID_RENAVE,
                             DTA_SAIDA) 
						 VALUES 
							(:empresa,
                             :revenda,
                             :chassi,
							 :tipoRenave, 
							 :dataInicial, 
							 :placa,
							 :usuario,
                             :observacao,
                             :idRenave,
                             :dataSaida)";

                if (!VerificaSeExisteCadastro(empresa, revenda, null, chassi, placa))
                {
                    DbContext.Execute(sqlCapa, new { empresa, revenda, chassi, tipoRenave, placa, usuario, observacao, dataInicial = DateTime.Now.Date, idRenave, dataSaida = dtaSaida}, commit: true);
                }
            }
        }

        /// <summary>
        /// Sets the type and user, and always overwrites DTA_SAIDA. Omitting dtaSaida therefore
        /// clears the exit date rather than keeping it.
        /// </summary>
        public void AtualizaSituacao(int empresa, int revenda, int usuario, int tipo, string chassi, string placa, DateTime? dtaSaida = null)
        {
            string sql = @"UPDATE 
	                        OFI_RENAVE_CAPA 
                        SET 
	                        TIPO_RENAVE = :tipo,
                            DTA_SAIDA = :dtaSaida,
                            USUARIO = :usuario
                        WHERE 
                            EMPRESA = :empresa
                        AND
                            REVENDA = :revenda";

            // An empty chassi or placa adds no filter. With both empty, every row of the empresa
            // and revenda is updated.
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " AND CHASSI = :chassi";
            }

            if (!string.IsNullOrEmpty(placa))
            {
                sql += " AND PLACA = :placa";
            }

            DbContext.Execute(sql, new { empresa, revenda, usuario, tipo, chassi, placa, dtaSaida }, commit: true);
        }

        /// <summary>
        /// Ties an idRenave to the row for a plate, and stamps the ATPV send date only when one is
        /// passed.
        /// </summary>
        public void AtualizaEnvioATPV(int empresa, int revenda, int usuario, int idRenave, string placa, DateTime? dtaEnvio = null)
        {
            string sql = @"UPDATE 
	                        OFI_RENAVE_CAPA 
                        SET ";

            // The trailing comma is only added when this column is set. When dtaEnvio is null the
            // SET list starts at ID_RENAVE, and DATA_ENVIO_ATPV keeps its stored value.
            if (dtaEnvio != null)
            {
                sql += "DATA_ENVIO_ATPV = :dtaEnvio,";
            }

            sql += @" ID_RENAVE = :idRenave,
                            USUARIO = :usuario
                        WHERE 
                            EMPRESA = :empresa
                        AND
                            REVENDA = :revenda
                        AND
                            PLACA = :placa";


            DbContext.Execute(sql, new { empresa, revenda, usuario, idRenave, placa, dtaEnvio }, commit: true);
        }

        /// <summary>
        /// Finds the row by chassis and/or plate alone, not by its current owner. It then rewrites
        /// EMPRESA and REVENDA to the given values, moving the vehicle to that revenda.
        /// </summary>
        public void EnviaVeiculoParaOutraRevenda(int empresa, int revenda, int tipo, int usuario, int idRenave, string chassi, string placa)
        {
            string sql = @"UPDATE 
	                        OFI_RENAVE_CAPA 
                        SET 
	                        EMPRESA = :empresa,
                            REVENDA = :revenda,
                            TIPO_RENAVE = :tipo,
                            ID_RENAVE = :idRenave,
                            USUARIO = :usuario
                        WHERE";

            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " CHASSI = :chassi";
            }

            if (!string.IsNullOrEmpty(placa))
            {
                // The AND is only needed when the chassis condition was already written right
                // after WHERE.
                sql += string.IsNullOrEmpty(chassi) ? " PLACA = :placa" : " AND PLACA = :placa";
            }

            DbContext.Execute(sql, new { empresa, revenda, tipo, usuario, chassi, placa, idRenave }, commit: true);
        }

        /// <summary>
        /// Null or empty filters are left out, so the query narrows only on what is supplied. The
        /// result is true when the TIPO_RENAVE value read back as an int is greater than zero.
        /// </summary>
        public bool VerificaSeExisteCadastro(int empresa, int revenda, int? tipoRenave, string chassi, string placa = null)
        {
            var sql = @"SELECT 
	                        TIPO_RENAVE 
                        FROM
	                         OFI_RENAVE_CAPA 	
                        WHERE 
	                        EMPRESA = :empresa
	                    AND
	                    	REVENDA = :revenda";

            if (tipoRenave != null)
            {
                sql += " AND TIPO_RENAVE = :tipoRenave";
            }

            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " AND CHASSI = :chassi";
            }

            if (!string.IsNullOrEmpty(placa))
            {
                sql += " AND PLACA = :placa";
            }
            return DbContext.ObterScalar<int>(sql, new {empresa, revenda, tipoRenave, chassi, placa}) > 0;
        }

        /// <summary>
        /// Deletes by empresa and revenda, narrowed by chassi and placa only when they are
        /// non-empty. Passing both empty removes every row of that empresa and revenda.
        /// </summary>
        public void DeletarEntradaRealizada(int empresa, int revenda, string chassi, string placa = null)
        {
            var sql = @"DELETE 
	                        from OFI_RENAVE_CAPA
                        WHERE
	                        EMPRESA = :empresa 
                        AND 
	                        REVENDA = :revenda";

            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " AND CHASSI = :chassi";
            }

            if (!string.IsNullOrEmpty(placa))
            {
                sql += " AND PLACA = :placa";
            }
            DbContext.Execute(sql, new { empresa, revenda, chassi, placa }, commit: true);
        }

    }
}
