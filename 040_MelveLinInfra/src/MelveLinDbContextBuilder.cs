/*
 * Builds an Entity Framework context whose database provider and connection string come from a
 * connection model that is loaded once and cached in a static field. Build creates the options and
 * passes them to ConfigurarConnectionString. That method reads the cached model, picks SQL Server
 * or Oracle from its flag, and configures the options before Build constructs the context.
 */
using System;
using Microsoft.EntityFrameworkCore;
using MelveLin.Infra.Utils;
using Oracle.EntityFrameworkCore;

namespace MelveLin.Infra
{
    public class MelveLinDbContextBuilder
    {
        public MelveLinDbContext Build()
        {
            var optionsBuilder = new DbContextOptionsBuilder<MelveLinDbContext>();
            ConfigurarConnectionString(optionsBuilder);

            return new MelveLinDbContext(optionsBuilder.Options);
        }

        /// <summary>
        /// Shared by every instance and caller, this is filled lazily by ObterConexaoDat and never
        /// reset here.
        /// </summary>
        static ConexaoDatModel ConexaoDatModel;

        public static void ConfigurarConnectionString(DbContextOptionsBuilder optionsBuilder)
        {
            var conexaoDatModel = ObterConexaoDat();

            // Any value other than true selects the Oracle branch.
            if (conexaoDatModel.IsSqlServer == true)
            {
                // Database is treated as server:catalog and split around its first colon, while
                // the login name is fixed in the string.
                var connectionString = String.Format("Data Source={0};Initial Catalog={1};User Id=CNP;Password={2};Application Name=MelveLin Web;MultipleActiveResultSets=true",
                    CNPUtilsInfra.Copy(conexaoDatModel.Database, 0, conexaoDatModel.Database.IndexOf(":")),
                    CNPUtilsInfra.Copy(conexaoDatModel.Database, conexaoDatModel.Database.IndexOf(":") + 1, conexaoDatModel.Database.Length),
                    conexaoDatModel.SenhaBancoDeDados);

                optionsBuilder.UseSqlServer(connectionString);
            }
            else
            {
                var connectionString = String.Format("Data Source={0};User Id={1};Password={2}", conexaoDatModel.Database, conexaoDatModel.UsuarioOracle, conexaoDatModel.SenhaBancoDeDados);
                connectionString += ";Max Pool Size=200;Self Tuning=false;Statement Cache Size=100";
                optionsBuilder.UseOracle(connectionString);
            }
        }

        public static ConexaoDatModel ObterConexaoDat()
        {
            // The factory runs only while the cache is empty, so later calls return the same
            // model.
            if (ConexaoDatModel == null)
            {
                var factory = new ConexaoDatModelFactory();
                ConexaoDatModel = factory.Make();
            }

            return ConexaoDatModel;
        }
                
    }
}
