/*
 * Holds the data and lookups for the proposal receipt report. The constructor stores the receipt
 * identifier, the user code and a new typed data set. Two queries return a vehicle's brand, model,
 * colour, years and fuel. ObterInfoVeiculo reads a registered vehicle and takes its years and fuel
 * from the OFI_FICHA_SEGUIMENTO row with the same chassis. ObterInfoVeiculoProposta reads the
 * vehicle recorded on a proposal, found by company, dealership and proposal number. Both bind
 * their keys by name and map one row into VeiRelatorioReciboPropostaVeiculoModel through
 * DbContext.Obter.
 */
using AspNetCore.Reporting;
using MelveLin.Controllers.Veiculos.Atendimento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    public partial class RelatorioVeiReciboPropostaModulo : BaseModulo
    {
        private readonly VeiReciboPropostaDS DataSet;
        private readonly VeiIdentificadorRelatorioReciboPropostaModel parametros;
        private readonly int usuario;
        public RelatorioVeiReciboPropostaModulo(VeiIdentificadorRelatorioReciboPropostaModel parametros, int usuario)
        {
            DataSet = new VeiReciboPropostaDS();
            this.parametros = parametros;
            this.usuario = usuario;
            // Registers code-page encodings that .NET Core does not provide by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        private VeiRelatorioReciboPropostaVeiculoModel ObterInfoVeiculo(int empresa, string veiculo)
        {
            // VEI_FAMILIA is joined on company alone, and the family is narrowed by the VM.FAMILIA
            // = FAM.FAMILIA condition in the model join. All joins are INNER, so a missing colour,
            // chassis sheet, model, family, brand or fuel row leaves no result at all rather than
            // partial data.
            string comando = @"SELECT
	                                MAR.NOME_MARCA NomeMarca,
	                                VM.DES_MODELO DesModelo,
	                                COR.DES_COR DesCor,
	                                FIC.ANO_FABRICACAO AnoFabricacao,
	                                FIC.ANO_MODELO AnoModelo,
	                                FIC.COMBUSTIVEL Combustivel,
	                                VC.DES_COMBUSTIVEL DesCombustivel
                                FROM
	                                VEI_VEICULO VEI
                                INNER JOIN VEI_COR COR ON
	                                COR.EMPRESA = VEI.EMPRESA
	                                AND COR.COR = VEI.COR
                                INNER JOIN OFI_FICHA_SEGUIMENTO FIC ON
	                                FIC.CHASSI = VEI.CHASSI
                                INNER JOIN VEI_FAMILIA FAM ON
	                                FAM.EMPRESA = VEI.EMPRESA
                                INNER JOIN GER_MARCA MAR ON
	                                MAR.MARCA = FAM.MARCA
                                INNER JOIN VEI_MODELO VM ON
	                                VM.EMPRESA = VEI.EMPRESA
	                                AND VM.MODELO = VEI.MODELO
	                                AND VM.FAMILIA = FAM.FAMILIA
                                INNER JOIN VEI_COMBUSTIVEL VC ON
	                                VC.COMBUSTIVEL = FIC.COMBUSTIVEL
                                WHERE
	                                VEI.EMPRESA = :Empresa
	                                AND VEI.VEICULO = :Veiculo";

            // This local parametros hides the field of the same name inside the method; its
            // property names match the :Empresa and :Veiculo placeholders.
            object parametros = new
            {
                Empresa = empresa,
                Veiculo = veiculo
            };

            return DbContext.Obter<VeiRelatorioReciboPropostaVeiculoModel>(comando, parametros);
        }
        private VeiRelatorioReciboPropostaVeiculoModel ObterInfoVeiculoProposta(int empresa, int revenda, int proposta)
        {
            // Unlike ObterInfoVeiculo, the years and fuel come from the proposal vehicle row
            // itself, the manufacture year is aliased AnoFabrica rather than AnoFabricacao, and
            // the family joins directly through VM.FAMILIA.
            string comando = @"SELECT
	                                MAR.NOME_MARCA NomeMarca,
	                                VM.DES_MODELO DesModelo,
	                                COR.DES_COR DesCor,
	                                VEI.ANO_FABRICA AnoFabrica,
	                                VEI.ANO_MODELO AnoModelo,
	                                VEI.COMBUSTIVEL Combustivel,
	                                VC.DES_COMBUSTIVEL DesCombustivel
                                FROM
	                                VEI_PROPOSTA_VEICULO VEI
                                INNER JOIN VEI_COR COR ON
	                                COR.EMPRESA = VEI.EMPRESA
	                                AND COR.COR = VEI.COR
                                INNER JOIN VEI_MODELO VM ON
	                                VM.EMPRESA = VEI.EMPRESA
	                                AND VM.MODELO = VEI.MODELO
                                INNER JOIN VEI_FAMILIA FAM ON
	                                FAM.EMPRESA = VEI.EMPRESA
	                                AND FAM.FAMILIA = VM.FAMILIA
                                INNER JOIN GER_MARCA MAR ON
	                                MAR.MARCA = FAM.MARCA
                                INNER JOIN VEI_COMBUSTIVEL VC ON
	                                VC.COMBUSTIVEL = VEI.COMBUSTIVEL
                                WHERE	
	                                VEI.EMPRESA = :Empresa
	                                AND VEI.REVENDA = :Revenda
	                                AND VEI.PROPOSTA = :Proposta";

            // This local again hides the field parametros; Revenda and Proposta narrow the match
            // to that proposal within the dealership.
            object parametros = new
            {
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta
            };

            return DbContext.Obter<VeiRelatorioReciboPropostaVeiculoModel>(comando, parametros);
        }
    }
}
