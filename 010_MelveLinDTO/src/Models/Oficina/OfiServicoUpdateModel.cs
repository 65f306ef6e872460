/*
 * Builds a service record that holds both the replacement values and the key they replace. The
 * only constructor copies each listed property of an OfiServicoCompletoModel one by one. It takes
 * OriginalEmpresa and OriginalServico from the OfiServicoBaseModel, so the caller gets the old key
 * next to the possibly changed new one.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoUpdateModel : OfiServicoCompletoModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalServico { get; set; }

        /// <summary>
        /// Neither argument is checked for null: a null registroOriginal throws
        /// NullReferenceException at the first assignment, and a null registroBase throws at the
        /// second.
        /// </summary>
        public OfiServicoUpdateModel(OfiServicoCompletoModel registroBase, OfiServicoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            // For example, an original Servico of 100 and a base Servico of 200 give
            // OriginalServico 100 and Servico 200, so both keys are available to whoever applies
            // the change.
            OriginalServico = registroOriginal.Servico;
            Servico = registroBase.Servico;

            // Any property of OfiServicoCompletoModel left out of this list keeps its default in
            // the new instance. A property added to the base therefore has to be copied here as
            // well.
            Maodeobra = registroBase.Maodeobra;
            ModeloServico = registroBase.ModeloServico;
            AdicionalServico = registroBase.AdicionalServico;
            DetalhamentoEngenharia = registroBase.DetalhamentoEngenharia;
            CategoriaServico = registroBase.CategoriaServico;
            CodigoTributacao = registroBase.CodigoTributacao;
            UnidadeTempo = registroBase.UnidadeTempo;
            CodMunicipal = registroBase.CodMunicipal;
            AcrescimoDesconto = registroBase.AcrescimoDesconto;
            ModeloEngenharia = registroBase.ModeloEngenharia;
            Situacao = registroBase.Situacao;
            DtaSituacao = registroBase.DtaSituacao;
            Montadora = registroBase.Montadora;
            TipoRequisicao = registroBase.TipoRequisicao;
            ValServicoUnitario = registroBase.ValServicoUnitario;
            AnoModelo = registroBase.AnoModelo;
            ArredondaTrunca = registroBase.ArredondaTrunca;
            Ativo = registroBase.Ativo;
            PrefCodMunicipal = registroBase.PrefCodMunicipal;
            SubsecaoGsa = registroBase.SubsecaoGsa;
            ReterInss = registroBase.ReterInss;
            ExigeMotor = registroBase.ExigeMotor;
            ExigeCambio = registroBase.ExigeCambio;
            Campanha = registroBase.Campanha;
            LetraCampanha = registroBase.LetraCampanha;
            TipoOperacao = registroBase.TipoOperacao;
            CodServGm = registroBase.CodServGm;
            ServicoFabrica = registroBase.ServicoFabrica;
            CodFiscalOperRenault = registroBase.CodFiscalOperRenault;
            CodFiscalMobraRenault = registroBase.CodFiscalMobraRenault;
            CodAptidaoRenault = registroBase.CodAptidaoRenault;
            TipoServicoReinf = registroBase.TipoServicoReinf;
            Serv152025Reinf = registroBase.Serv152025Reinf;
            EnviadoDatalake = registroBase.EnviadoDatalake;
            DtaEnviadoDatalake = registroBase.DtaEnviadoDatalake;
            TributaServicoDePcc = registroBase.TributaServicoDePcc;
            CodigoCnae = registroBase.CodigoCnae;
            DesCodigoCnae = registroBase.DesCodigoCnae;
            IntegraApiParcerias = registroBase.IntegraApiParcerias;
            TributaServicoDeIr = registroBase.TributaServicoDeIr;
            FornecedorServterc = registroBase.FornecedorServterc;
            ValorCustoServterc = registroBase.ValorCustoServterc;
            ValorCustoServico = registroBase.ValorCustoServico;
            PendenteAprovacao = registroBase.PendenteAprovacao;
            TecnicidadeSb = registroBase.TecnicidadeSb;
            TrabalhoSb = registroBase.TrabalhoSb;
            AvaliarSb = registroBase.AvaliarSb;
            PermiteAltPrecoOs = registroBase.PermiteAltPrecoOs;
            TributaServicoDeIssqn = registroBase.TributaServicoDeIssqn;
            SolicitacaoObrigServterc = registroBase.SolicitacaoObrigServterc;
            ScaDesProduto = registroBase.ScaDesProduto;
            ScaDesSerie = registroBase.ScaDesSerie;
            RennotiaNivelOperacao = registroBase.RennotiaNivelOperacao;
            IdSimova = registroBase.IdSimova;
            IntegrouSimova = registroBase.IntegrouSimova;
        }
    }
}
