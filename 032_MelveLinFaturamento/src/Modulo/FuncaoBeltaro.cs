/*
 * Groups the numeric function codes as compile-time constants, so callers check permissions by a
 * named value instead of a bare number. AlterarEmail sits apart at 910, and the other codes form
 * one consecutive run. Being const, each value is copied into the calling code when it is
 * compiled, so a changed value only reaches callers once they are rebuilt.
 */
namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Permission function codes (GER_USUARIO functions) that the customer registration screen
    /// checks through FuncoesGerais.PermissaoFuncao.
    /// </summary>
    public static class FuncaoBeltaro
    {
        /// <summary>
        /// The same function FatClienteModulo.PermissaoAlterarEmail checks.
        /// </summary>
        public const int AlterarEmail = 910;

        // codes made out: no file shows them; set to the database's values
        public const int AceitaAlteracaoDadosXmlCliente = 9201;
        /// <summary>
        /// The run climbs by one per name in alphabetical order from 9201; each value is written
        /// out, so the numbers must stay distinct for the permission check to tell functions apart.
        /// </summary>
        public const int AceitaautomaticamenteAplicacaoDeTitulosPelaBaixaManual = 9202;
        public const int AlterarCFJClienteFornecedorEComplemento = 9203;
        public const int AlterarFornecedorAtivoInativo = 9204;
        public const int AlterarFrotaTrocaETamanho = 9205;
        public const int AlterarIndCPRBRetReinf = 9206;
        public const int AlterarPercentualDesconto = 9207;
        public const int AlterarTelefone = 9208;
        public const int AnonimizacaoCliente = 9209;
        public const int Bancos = 9210;
        public const int Bens = 9211;
        public const int ClienteAceitarContato = 9212;
        public const int ClienteCobrarTaxa = 9213;
        public const int Contato = 9214;
        public const int DadosBancarios = 9215;
        public const int DownloadApurarIndicador = 9216;
        public const int EdtClienteIssPisCofinsCsll = 9217;
        public const int EdtPrecogarantiaPecas = 9218;
        public const int EmitirNotaSomenteEmFormatoXML = 9219;
        public const int Historico = 9220;
        public const int LGPDAcessarLog = 9221;
        public const int LiberarBloqueioCredito = 9222;
        public const int ListaTelemarketingMotivoIncluirAlterar = 9223;
        public const int MudarConceito = 9224;
        public const int MudarSituacaoCredito = 9225;
        public const int Peridodotroca = 9226;
        public const int PessoasdeContato = 9227;
        public const int Referencias = 9228;
        public const int Segmentacao = 9229;
        /// <summary>
        /// Last of the run; a new code added after it keeps the sequence unbroken.
        /// </summary>
        public const int TiposPagamento = 9230;
    }
}
