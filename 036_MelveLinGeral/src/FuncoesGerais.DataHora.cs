namespace MelveLin.Geral
{
    public partial class FuncoesGerais
    {
        /// <summary>
        /// The branch's current date and time (database time shifted by the branch's hour difference).
        /// </summary>
        public System.DateTime DataHora(int empresa, int revenda)
            => DataHora(empresa, revenda, System.DateTime.Now);
    }
}
