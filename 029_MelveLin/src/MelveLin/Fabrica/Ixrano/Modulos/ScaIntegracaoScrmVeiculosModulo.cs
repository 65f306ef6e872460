/*
 * Builds and runs one SQL query that lists vehicles whose current owner belongs to a given company
 * and dealer, with any of four dates changed since a cutoff. The command text is assembled in
 * three pieces, with only the chassis fragment depending on the database dialect, and is handed to
 * the shared database context together with the request object.
 */
namespace MelveLin.Fabrica.Ixrano.Modulos;

using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;

public class ScaIntegracaoScrmVeiculosModulo : BaseModulo
{
	public List<ScaIntegracaoScrmVeiculosResult> ObterListaScaIntegracaoScrmVeiculos(ScaIntegracaoScrmVeiculosRequest pFiltro)
	{
		// The customer document comes from the individual or company table according to FISJUR
		// ('F' or 'J'), falling back to the customer's own CGCCPF for any other value. Both tables
		// are left-joined, so a missing row yields null rather than dropping the vehicle.
		var vCommand = @"select
						case
							when fc.FISJUR = 'F' then fpf.CPF
							when fc.FISJUR = 'J' then fpj.CGC		
							else fc.CGCCPF
						end CnpjCpfCliente,";

		// Both branches take the last seven chassis characters: Oracle's substr with a negative
		// start counts from the end, so "9BSR6X20003912345" gives "3912345".
		if (this.DbContext.IsOracle())
		{
			vCommand += "substr(ofs.chassi, -7) CodigoVeiculo,";
		}
		else
		{
			vCommand += "right(ofs.chassi, 7) CodigoVeiculo,";
		}

		// Unrecognised NOVO_USADO or TIPO_VEICULO codes become null. A vehicle qualifies when any
		// one of the four dates is on or after the cutoff.
		vCommand += @"   'Com' Communicator,
						ofs.MOTOR NumeroMotor,
						sp.NUMERO_DN Concessionaria,
						null DataHoraFechamento,
						ofs.PLACA NumeroPlaca,
						vf.MARCA Fabricante,
						ofs.ANO_FABRICACAO AnoFabricacao,
						case 
							when vf.NOVO_USADO = 'N' then 'NOVO'
							when vf.NOVO_USADO = 'U' then 'USADO'
							else null
						end NovoUsado,
						null DataProximoAgendamento,
						ofs.KM_ATUAL Quilometragem,
						ofs.DTA_ATUALIZACAO_KM DataUltAtualizacaoKM,
						ofs.MODELO Modelo,
						ofs.CHASSI NumeroChassi,
						'CAMPANHA' TipoGarantia,
						ofs.DTA_FIM_GARANTIA DataFimGarantiaFabrica,
						ofp.DTA_AQUISICAO DataInicioGarantiaFabrica,
						case 
							when ofs.TIPO_VEICULO = 'C' then 'CAMINHAO'
							when ofs.TIPO_VEICULO = 'P' then 'PASSEIO'
							when ofs.TIPO_VEICULO = 'T' then 'TAXI'
							else null	
						end	TipoProduto 
					from
						OFI_FICHA_PROPRIETARIO ofp
					inner join FAT_CLIENTE fc on
						(fc.CLIENTE = ofp.CLIENTE)
					left join FAT_PESSOA_FISICA fpf on
						(fpf.CLIENTE = fc.CLIENTE)
					left join FAT_PESSOA_JURIDICA fpj on
						(fpj.CLIENTE = fc.CLIENTE)
					inner join OFI_FICHA_SEGUIMENTO ofs on
						(ofs.CHASSI = ofp.CHASSI)
					inner join SCA_PARAMETRO sp on
						(sp.EMPRESA = ofs.EMPRESA
						and sp.REVENDA = ofs.REVENDA)
					inner join VEI_MODELO vm on
						(vm.EMPRESA = ofs.EMPRESA
						and vm.MODELO = ofs.MODELO)
					inner join VEI_FAMILIA vf on
						(vf.EMPRESA = vm.EMPRESA
						and vf.FAMILIA = vm.FAMILIA)
					WHERE ofs.EMPRESA = :Empresa
						and ofs.REVENDA = :Revenda
						and ofp.PROPRIETARIO_ATUAL = 'S'
	 					and (ofs.DTA_ATUALIZACAO_KM >= :DtaUltimaAtualizacao
					  	or ofs.DTA_ULTIMA_REVISAO >= :DtaUltimaAtualizacao
  						or  ofp.DTA_AQUISICAO >= :DtaUltimaAtualizacao
 						or ofp.DTA_ULT_ALTERACAO >= :DtaUltimaAtualizacao)";

		// The request object is passed with the text to supply the :Empresa, :Revenda and
		// :DtaUltimaAtualizacao parameters.
		return this.DbContext.ObterLista<ScaIntegracaoScrmVeiculosResult>(vCommand, pFiltro);
	}

}
