/*
 * Reads, inserts, updates and deletes rows of FAT_CLIENTE_MUNICIPIO, which links a client to a
 * municipality code and an ISS exemption flag. Every method runs its SQL through the DbContext
 * inherited from BaseModulo and passes the optional transaction along, so callers can group
 * several calls in one unit of work. The insert, update and delete methods return a success
 * message when at least one row is affected and otherwise throw BeltaroException with code 412.
 * Update and delete also catch any exception, including their own 412, and rethrow it wrapped in
 * another BeltaroException with the table name added.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System;
using MelveLin.ExceptionManager;
using System.Diagnostics;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Faturamento.Modulos
{
    public class FatClienteMunicipioModulo : BaseModulo
    {
        public FatClienteMunicipioModulo() : this(null) { }

        public FatClienteMunicipioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<FatClienteMunicipioCidadeModel> ObterListaFatClienteMunicipio(int cliente, IDbTransaction transaction = null)
        {
            // The join to FAT_CEP yields one row per CEP of the municipality, so DISTINCT
            // collapses them. For example, three matching CEPs with the same city give one row
            // instead of three. Only CEPs also present in GER_REVENDA are considered.
            var consulta = @"SELECT DISTINCT
						CM.CLIENTE Cliente,
						CM.COD_MUNICIPIO CodMunicipio,
						CM.ISENTAR_ISS IsentarIss,
                        FC.CIDADE Cidade
					FROM FAT_CLIENTE_MUNICIPIO CM 
                        INNER JOIN FAT_CEP FC 
                            ON (FC.COD_MUNICIPIO = CM.COD_MUNICIPIO) 
                        WHERE CLIENTE = :cliente
                            AND FC.CEP IN (SELECT CEP FROM GER_REVENDA) ";

            return DbContext.ObterLista<FatClienteMunicipioCidadeModel>(consulta, new { cliente }, transaction, true);
        }

        public string CriaRegistroFatClienteMunicipio(FatClienteMunicipioModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO FAT_CLIENTE_MUNICIPIO (
					CLIENTE,
					COD_MUNICIPIO,
					ISENTAR_ISS)
					VALUES (
					:Cliente,
					:CodMunicipio,
					:IsentarIss)";

            // The named parameters bind by name to the properties of registro.
            int insert = DbContext.Execute(sql, registro, transaction);

            if (insert > 0)
                return "Registro gravado com sucesso";
            throw new BeltaroException("Nenhum registro foi gravado", null, 412);
        }

        public string AlteraRegistroFatClienteMunicipio(FatClienteMunicipioModel registro, FatClienteMunicipioBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key columns themselves can be rewritten, so the Original* parameters identify
            // the existing row. The update model is built from both arguments to supply the new
            // values and the original key values.
            var sql = @"UPDATE FAT_CLIENTE_MUNICIPIO SET 
						CLIENTE = :Cliente,
						COD_MUNICIPIO = :CodMunicipio,
						ISENTAR_ISS = :IsentarIss
					WHERE
						CLIENTE = :OriginalCliente
					AND COD_MUNICIPIO = :OriginalCodMunicipio";

            try
            {
                int update = DbContext.Execute(sql, new FatClienteMunicipioUpdateModel(registro, identificadorRegistro), transaction);

                if (update > 0)
                    return "Registro atualizado com sucesso";
                throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
            }
            catch (Exception ex)
            {
                // This also catches the 412 thrown above, so a zero-row update reaches the caller
                // wrapped in this message.
                throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_MUNICIPIO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message, new StackTrace(true));
            }
        }

        public string ExcluiRegistroFatClienteMunicipio(int cliente, int codMunicipio, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM FAT_CLIENTE_MUNICIPIO WHERE CLIENTE = :Cliente
					AND COD_MUNICIPIO = :CodMunicipio";

            try
            {
                // Only the two key properties are set because the statement uses only those
                // parameters.
                int excluir = DbContext.Execute(sql, new FatClienteMunicipioModel { Cliente = cliente, CodMunicipio = codMunicipio }, transaction);

                if (excluir > 0)
                    return $"{excluir} registro(s) excluído(s) com sucesso";
                throw new BeltaroException("Nenhum registro foi excluído.", null, 412);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'FAT_CLIENTE_MUNICIPIO'." + ex.ToString(), ex.Message, new StackTrace(true));
            }
        }
    }
}
