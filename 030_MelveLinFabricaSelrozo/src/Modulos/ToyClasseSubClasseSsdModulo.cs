using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Safety stock of each class/subclass and special class pair (TOY_CLASSE_SUBCLASSE_SSD).
    /// </summary>
    public class ToyClasseSubClasseSsdModulo : BaseModulo
    {
        public ToyClasseSubClasseSsdModulo() : this(null) { }

        public ToyClasseSubClasseSsdModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// ESTOQUE_SEGURANCA of the pair; 0 when the pair has no row. Items without a special class
        /// are keyed by two spaces.
        /// </summary>
        public double RetornaEstSegurancaClasseSubClasse(int empresa, int revenda, string classeSubClasse, string classeEspecial)
        {
            string sql = @"select COALESCE(ESTOQUE_SEGURANCA, 0)
                             from TOY_CLASSE_SUBCLASSE_SSD
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CLASSE_SUBCLASSE = :classeSubClasse
                              and CLASSE_ESPECIAL = :classeEspecial";

            return DbContext.ExecuteScalar<double?>(sql, new { empresa, revenda, classeSubClasse, classeEspecial }) ?? 0;
        }
    }
}
