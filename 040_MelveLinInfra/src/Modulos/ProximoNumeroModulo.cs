using System.Data;
using System.Text.RegularExpressions;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// Sequências do banco (Oracle ou SQL Server) de onde os módulos tiram os IDs, dentro da
    /// transação do chamador quando há uma.
    /// </summary>
    public class ProximoNumeroModulo : BaseModulo
    {
        private static readonly Regex NomeValido = new Regex("^[A-Za-z_][A-Za-z0-9_$#]{0,127}$");
        private readonly IDbTransaction _transaction;

        public ProximoNumeroModulo(IMelveLinDbContext dbContext, IDbTransaction transaction = null) : base(dbContext)
        {
            _transaction = transaction;
        }

        /// <summary>
        /// Deixa a sequência pronta para o próximo número: quando ela ainda não existe no banco, é
        /// criada começando em valorMinimo, com os limites e o incremento informados. Uma
        /// sequência que já existe não é alterada.
        /// </summary>
        public void AcharProximoNumeroSequence(string nomeSequence, long valorMinimo, long valorMaximo, int incremento)
        {
            // O nome vai no texto do DDL (não há parâmetro para nomes de objetos), então só nomes
            // de identificador simples são aceitos.
            if (string.IsNullOrWhiteSpace(nomeSequence) || !NomeValido.IsMatch(nomeSequence))
                throw new BeltaroException($"Nome de sequence inválido: {nomeSequence}.", 412);
            if (valorMaximo < valorMinimo || incremento == 0)
                throw new BeltaroException($"Limites inválidos para a sequence {nomeSequence}.", 412);

            var nome = nomeSequence.ToUpperInvariant();

            var existe = DbContext.IsOracle()
                ? DbContext.ExecuteScalar<int>("SELECT COUNT(*) FROM USER_SEQUENCES WHERE SEQUENCE_NAME = :Nome", new { Nome = nome }, _transaction)
                : DbContext.ExecuteScalar<int>("SELECT COUNT(*) FROM sys.sequences WHERE name = :Nome", new { Nome = nome }, _transaction);

            if (existe > 0)
                return;

            var ddl = DbContext.IsOracle()
                ? $"CREATE SEQUENCE {nome} START WITH {valorMinimo} INCREMENT BY {incremento} MINVALUE {valorMinimo} MAXVALUE {valorMaximo} NOCACHE"
                : $"CREATE SEQUENCE {nome} AS BIGINT START WITH {valorMinimo} INCREMENT BY {incremento} MINVALUE {valorMinimo} MAXVALUE {valorMaximo}";

            DbContext.Execute(ddl, null, _transaction, false);
        }
    }
}
