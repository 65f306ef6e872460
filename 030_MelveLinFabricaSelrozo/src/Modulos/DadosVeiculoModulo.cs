/*
 * Loads the vehicle data tied to one sales proposal, keyed by empresa, revenda and proposta, and
 * returns it as a DadosVeiculoModel. Get builds one SQL statement that starts from the proposal
 * and left-joins vehicle, order, interest, model, color, brand, category and status tables, using
 * COALESCE fallbacks wherever a value may live in more than one place. It runs the statement
 * through the Conexao instance, then fixes up two fields in C#: it maps the raw fuel value to a
 * code and a description, and for firm orders it puts a generated placeholder in the chassis.
 */
using MelveLin.Infra.Modulos;

using System;

using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;

using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosVeiculoModulo
    {
        /// <summary>
        /// Returns null when Conexao yields null; otherwise the model comes back with its fuel
        /// fields remapped and, for firm orders, its chassis replaced.
        /// </summary>
        public DadosVeiculoModel Get(int empresa, int revenda, int proposta)
        {
            // Left joins keep the proposal row even when no vehicle exists yet. The model is
            // looked up from the vehicle, then the order, then the customer interest, in that
            // order of preference. PRECO_PUBLICO adds public price, insurance and freight, with
            // each null counted as zero. RESERVADO is 1 only when the status location is 'E', the
            // vehicle is flagged 'S', its reservation ends after the current time (formatted by
            // DataHoraPSql for this database), and the proposal status is not '2' or '5'. Those
            // same two statuses make NEGOCIADO 1. CodigoCombustivel is selected as an empty
            // placeholder that Get fills in later.
            var query = @"
                        SELECT VP.EMPRESA,
		                       VP.REVENDA,
		                       VP.PROPOSTA,
                               VP.FIRM_ORDER as FirmOrder,
		                       VV.VEICULO, 
                               VM.MODELO as modelo, 
                               COALESCE(VV.CHASSI, VPE.CHASSI) as Chassi,
                               VV.SERIE_NOTA_NFENTRADA, 
                               VV.NUMERO_NOTA_NFENTRADA,
                               VV.NUMERO_NOTA_VENDA_DIRETA, 
                               VV.SERIE_NOTA_FISCAL_VENDA_DIRETA,
                               COALESCE(VV.DTA_FAT_FABRICA, VPE.DTA_FATURA) as DTA_FAT_FABRICA, 
                               COALESCE(VV.PEDIDO, VP.PEDIDO) as Pedido,
	                           CASE 
	                              WHEN COALESCE(VV.NOVO_USADO,'N') = 'N'
		                             THEN 'NOVO'
		                             ELSE 'USADO'
	                           END as novousado,
                               GM.NOME_MARCA as marcadesc, 
                               VM.DES_MODELO as modelodesc, 
                               VC.DES_COR as CorExterna,
                               VCI.DES_COR as CorInterna, 
                               COALESCE(OFS.CILINDRADA, cast(VM.ENGINE_DISPLACEMENT as VARCHAR(10))) as CILINDRADA, 
                               COALESCE(OFS.RENAVAM,VM.RENAVAM) as RENAVAM,
                               COALESCE(OFS.PORTAS,VM.DOORS_NUMBER) as PORTAS, 
                               VM.BUILD_YEAR as anofabricacao,
                               VM.MODEL_YEAR as anomodelo,
                               coalesce(OFS.COMBUSTIVEL,CAST(VM.COMBUSTIVEL as varchar(2))) as combustivel,
                               OFS.PLACA as PLACA, 
                               VCV.DES_CATEGORIA_VEICULO, 
                               OFS.PACOTE, 
                               OFS.MOTOR, 
                               VV.QUILOMETRAGEM,
                               (SELECT DES_PACOTE 
                                  FROM VEI_PACOTE
                                 WHERE EMPRESA = VV.EMPRESA
                                   AND PACOTE  = OFS.PACOTE) DES_PACOTE,
                               COALESCE(VM.PRECO_PUBLICO,0) + COALESCE(VM.VAL_SEGURO,0) + COALESCE(VM.FRETE_VENDA,0) PRECO_PUBLICO,
                               VM.VAL_WEB,
                               VV.SITUACAO COD_SITUACAO, 
                               VS.DES_SITUACAO, 
                               CASE 
                                  WHEN (VS.LOCALIZACAO = 'E'
                                        AND VV.RESERVADO = 'S'
                                        AND VV.DTA_FIM_RESERVA > " + DataHoraPSql(DateTime.Now, Conexao.BancoDados()) + @"
                                        AND VP.SITUACAO NOT IN ('2','5'))
                                     THEN 1
                                     ELSE 0
                               END RESERVADO,
                               CASE
                                  WHEN (VP.SITUACAO IN ('2','5'))
                                     THEN 1
                                     ELSE 0
                               END NEGOCIADO,
                               OFS.EDICAO,
                               '' CodigoCombustivel
                        FROM VEI_PROPOSTA VP
                        left join CAC_FICHA CF on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                        left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                        left join OFI_FICHA_SEGUIMENTO OFS on (VV.CHASSI = OFS.CHASSI)
                        left join VEI_PEDIDO VPE on (VP.EMPRESA = VPE.EMPRESA AND VP.PEDIDO = VPE.PEDIDO)
                        left join CAC_INTERESSE CI on (CI.EMPRESA = VP.EMPRESA and CI.REVENDA = VP.REVENDA and CI.CONTATO = VP.CONTATO)
                        left join VEI_MODELO VM on (VM.EMPRESA = VP.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                        left join VEI_MODELO_COR VMC on (VMC.EMPRESA = VM.EMPRESA and VMC.MODELO = VM.MODELO and VMC.ANO_FABRICACAO = VM.BUILD_YEAR and VMC.ANO_MODELO = VM.MODEL_YEAR and VMC.COR = coalesce(VV.COR,coalesce(VPE.COR,CI.COR)))
                        left join VEI_COR VC on (VC.EMPRESA = VP.EMPRESA and VC.COR = COALESCE(VMC.COR,COALESCE(VV.COR,OFS.COR)))
                        left join VEI_MODELO_COR_INTERNA VMCI on (VMCI.EMPRESA = VM.EMPRESA and VMCI.MODELO = VM.MODELO and VMCI.ANO_FABRICACAO = VM.BUILD_YEAR and VMCI.ANO_MODELO = VM.MODEL_YEAR and VMCI.COR_EXTERNA = coalesce(VV.COR,coalesce(VPE.COR,CI.COR)) and VMCI.COR = coalesce(VV.COR_INTERNA,coalesce(VPE.COR_INTERNA,CI.COR_INTERNA)))
                        left join VEI_COR_INTERNA VCI on (VCI.EMPRESA = VP.EMPRESA and VCI.COR = COALESCE(VMCI.COR,COALESCE(VV.COR_INTERNA,OFS.COR_INTERNA)))
                        left join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA AND VF.FAMILIA = VM.FAMILIA)
                        left join GER_MARCA GM on (GM.MARCA = VF.MARCA)
                        left join VEI_CATEGORIA_VEICULO VCV on (VV.EMPRESA = VCV.EMPRESA AND VV.CATEGORIA_VEICULO = VCV.CATEGORIA_VEICULO)
                        left join VEI_SITUACAO VS on (VV.SITUACAO = VS.SITUACAO)
                           ";
            // The three int keys are interpolated into the text, so the WHERE clause narrows the
            // result to a single proposal.
            query += $" WHERE VP.EMPRESA = {empresa} AND VP.REVENDA = {revenda} AND VP.PROPOSTA = {proposta} ";
            var dadosVeiculo = Conexao.GetInstance().Obter<DadosVeiculoModel>(
                query, false);

            if (dadosVeiculo != null)
            {
                // Cleared before the fuel check so that a vehicle without a fuel value ends up
                // with an empty code.
                dadosVeiculo.CodigoCombustivel = "";
                if (!string.IsNullOrEmpty(dadosVeiculo.Combustivel))
                {
                    // Combustivel still holds the raw value from the query here (OFS.COMBUSTIVEL,
                    // else the model's value cast to varchar(2)). It must be read before the next
                    // two lines overwrite it with the mapped description.
                    var combustivel = new ToyCombustivelModulo().ObterCombustivel(dadosVeiculo.Combustivel);
                    dadosVeiculo.CodigoCombustivel = combustivel.Combustivel;
                    dadosVeiculo.Combustivel = combustivel.CombustivelDescricao;
                }

                // FirmOrder comes straight from VP.FIRM_ORDER and is compared as a char.
                if (dadosVeiculo.FirmOrder == 'S')
                {
                    // This replaces any chassis the query returned. The number is zero-padded to
                    // eleven digits, so proposta 1234 becomes "PEDVEN00000001234".
                    dadosVeiculo.Chassi = "PEDVEN" + dadosVeiculo.Proposta.ToString("00000000000");
                }
            }

            return dadosVeiculo;
        }
    }
}
