namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo
    {
        /// <summary>
        /// Files folder (GER_REVENDA.DIR_ARQUIVOS) of the branch this module was built for (Empresa, Revenda).
        /// </summary>
        internal string DirArquivos => DbContext.ObterScalar<string>("SELECT DIR_ARQUIVOS FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
            new { empresa = Empresa, revenda = Revenda });
    }
}
