/*
 * Produces a PPA maintenance report as bytes. GeraRelatorio creates a fresh RelManutencaoPpaDS,
 * and PopulaDataSet fills its DadosTabela with the VWB_PPA row for the company, dealer, reference
 * year and month in filtro. That row is enriched with names, DN number and region code from other
 * modules. RelatoriosModulo then renders the dataset under a fixed report name. The dataset field
 * is state shared by both methods, so PopulaDataSet relies on GeraRelatorio having assigned it
 * first.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Infra.Interfaces;


namespace MelveLin.Fabrica.VW.Modulo
{
    public class RelManutencaoPpaModulo : BaseModulo
    {
        /// <summary>
        /// Passed to RelatoriosModulo.GeraRelatorio to select the report layout.
        /// </summary>
        private const string NOME_RELATORIO = "RelManutencaoPpa";

        /// <summary>
        /// Replaced on every GeraRelatorio call, so each report starts from a new dataset.
        /// </summary>
        private RelManutencaoPpaDS manutencaoPpaDataSet;

        public RelManutencaoPpaModulo()
        {
        }

        public RelManutencaoPpaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The usuario argument is used only to look up the printed user name.
        /// </summary>
        public byte[] GeraRelatorio(VwbPpaBaseModel filtro, int usuario)
        {
            manutencaoPpaDataSet = new RelManutencaoPpaDS();

            // Must come after the dataset is created on the line above, because it writes into
            // that instance.
            PopulaDataSet(filtro, usuario);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, manutencaoPpaDataSet);
        }

        private void PopulaDataSet(VwbPpaBaseModel filtro, int usuario)
        {
            try
            {
                // The :Empresa, :Revenda, :AnoRef and :MesRef placeholders are read from the
                // properties of the same name on filtro. Each alias names the ImpressaoVwbPpaModel
                // property its column fills.
                var queryVwbPpaCons = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ANO_REF AnoRef,
						MES_REF MesRef,
						DTA_PREENCHIM DtaPreenchim,
						NOME_RESPONS NomeRespons,
						MOD1_GOV_VL Mod1GovVl,
						MOD1_GOV_CV Mod1GovCv,
						FROTISTA1_VL Frotista1Vl,
						FROTISTA1_CV Frotista1Cv,
						SEGURADORA1_VL Seguradora1Vl,
						SEGURADORA1_CV Seguradora1Cv,
						LOJ1_PECAS_VL Loj1PecasVl,
						LOJ1_PECAS_CV Loj1PecasCv,
						OFIC1_INDEP_VL Ofic1IndepVl,
						OFIC1_INDEP_CV Ofic1IndepCv,
						REDE1_OUTRO_VL Rede1OutroVl,
						REDE1_OUTRO_CV Rede1OutroCv,
						CLI1_BALCAO_VL Cli1BalcaoVl,
						CLI1_BALCAO_CV Cli1BalcaoCv,
						MOD2_GOV_VL Mod2GovVl,
						MOD2_GOV_CV Mod2GovCv,
						FROTISTA2_VL Frotista2Vl,
						FROTISTA2_CV Frotista2Cv,
						SEGURADORA2_VL Seguradora2Vl,
						SEGURADORA2_CV Seguradora2Cv,
						DEMAIS_CLI_VL DemaisCliVl,
						DEMAIS_CLI_CV DemaisCliCv,
						GARANTIA_VL GarantiaVl,
						GARANTIA_CV GarantiaCv,
						CONSUMO_VL ConsumoVl,
						CONSUMO_CV ConsumoCv,
						ACESSORIOS_VL AcessoriosVl,
						ACESSORIOS_CV AcessoriosCv,
						TOT_PEC_ACE_VL TotPecAceVl,
						TOT_PEC_ACE_CV TotPecAceCv,
						OUTRA_VENDA_VL OutraVendaVl,
						OUTRA_VENDA_CV OutraVendaCv,
						TOT_GERAL_VL TotGeralVl,
						TOT_GERAL_CV TotGeralCv,
						VENDA_PEND_VL VendaPendVl,
						VENDA_PEND_CV VendaPendCv,
						REDE Rede,
						LOJA_PECAS LojaPecas,
						FABRICANTES Fabricantes,
						TOT_REDE_TERC TotRedeTerc,
						OUTRAS_COMPRAS OutrasCompras,
						COMPRAS_ESPEC ComprasEspec,
						GERENTES Gerentes,
						ADM_OUTROS AdmOutros,
						BALCAO_VAREJO BalcaoVarejo,
						BALCAO_OFICINA BalcaoOficina,
						VENDA_ATACADO VendaAtacado,
						VENDA_ACESSORIO VendaAcessorio,
						TOT_GERAL TotGeral,
						VEIC_VENDIDOS VeicVendidos,
						VEIC_PAS_OFIC VeicPasOfic,
						ESTOQUE_31_12 Estoque3112,
						PEC_ACES_31_12 PecAces3112,
						OUTROS_31_12 Outros3112,
						PEC_ACES_TE PecAcesTe,
						OUTROS_TE OutrosTe,
						PEC_ACES_TS PecAcesTs,
						OUTROS_TS OutrosTs,
						PEC_ACES_ORIG PecAcesOrig,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao
					FROM VWB_PPA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ANO_REF = :AnoRef
					AND MES_REF = :MesRef";
                var partId = DbContext.Obter<ImpressaoVwbPpaModel>(queryVwbPpaCons, filtro);

                //  Busca dados adicionais
                partId.NomeFantasia = new GerRevendaModulo().ObterNomeFantasia(filtro.Empresa, filtro.Revenda);
                // Each lookup builds a new module with its parameterless constructor instead of
                // using this class's DbContext.
                partId.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(filtro.Empresa, filtro.Revenda);
                partId.NomeUsuario = new GerUsuarioModulo().ObterNomeUsuario(usuario);
                partId.NumeroDn = new VwbParametroModulo().RetornaNumeroDN(filtro.Empresa, filtro.Revenda);
                // CODIGO_REGIAO is read as an int for the same company and dealer as the DN
                // number.
                partId.CodigoRegiao = new VwbParametroModulo().ObterCampo<int>("CODIGO_REGIAO", filtro.Empresa, filtro.Revenda);

                GerenciadorDataSet.Insere(manutencaoPpaDataSet.DadosTabela, partId);
            }
            catch (BeltaroException ex)
            {
                // Only BeltaroException is caught. It is rethrown as a new BeltaroException that
                // carries the message and status code of the caught one, while other exceptions
                // pass through unchanged.
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode(), "", null);
            }
        }
    }
}
