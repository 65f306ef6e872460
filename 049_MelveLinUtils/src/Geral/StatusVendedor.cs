/*
 * Sets and reads a seller's availability on FAT_VENDEDOR through DTA_LIBERACAO: a date means
 * available (L) and NULL means unavailable (O). MudarStatusVendedor writes the current time or
 * NULL through DbContext, and BuscaStatusVendedor turns the stored date back into a status
 * character through the Conexao instance. RequestMudarStatusVendedor carries the seller key and
 * the target status, and its attributes limit Status to L or O.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Utils.Geral
{
    public class StatusVendedor : BaseModulo
    {
        /// <summary>
        /// Quando é passado o status para Disponível (L) a data e hora da liberação será gravada, quando o status for Indisponível (O) a data de liberação será zerada
        /// </summary>
        public void MudarStatusVendedor(RequestMudarStatusVendedor request)
        {
            // The timestamp is put into the SQL as text built by CNPUtils.DataHoraPSql for the
            // detected database, and it uses the application's local clock.
            var bancoDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Any status other than L clears the date, so only L marks the seller available.
            var sql = (request.Status == 'L') ?
                $@"UPDATE
                           FAT_VENDEDOR
                         SET
                           DTA_LIBERACAO = {CNPComponentes.CNPUtils.DataHoraPSql(DateTime.Now, bancoDados)}
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND VENDEDOR = :Vendedor"
                :
                $@"UPDATE
                              FAT_VENDEDOR
                            SET
                              DTA_LIBERACAO = NULL
                            WHERE
                              EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND VENDEDOR = :Vendedor";

            // Empresa, Revenda and Vendedor bind from the request. The affected row count is not
            // checked, so an unknown seller changes nothing and raises nothing.
            DbContext.Execute(sql, request);
        }

        public char BuscaStatusVendedor(int empresa, int revenda, int usuario)
        {
            var sql = $@"SELECT
                      DTA_LIBERACAO
                    FROM
                      FAT_VENDEDOR
                    WHERE
                      EMPRESA = {empresa}
                      AND REVENDA = {revenda}
                      AND VENDEDOR = {usuario}";

            var conexao = Conexao.GetInstance();
            return (conexao.GetScalar<DateTime?>(sql, typeof(DateTime)).HasValue) ? 'L' : 'O'; // Quando tem data de liberação o Vendedor está disponível e valor retornado é L
        }
    }

    public class RequestMudarStatusVendedor
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Vendedor { get; set; }

        [Required]
        [RegularExpression("[LO]", ErrorMessage = "Apenas as letras L ou O são permitidas.")]
        public char Status { get; set; }
    }
}
