/*
 * Reads and writes the OFI_PARAMETRO_IND settings row identified by Empresa and Revenda.
 * SalvarOfiParametroInd reads the row first and routes to AlteraRegistroOfiParametroInd when it
 * exists, otherwise to CriaRegistroOfiParametroInd, passing the same optional transaction through
 * each call. Both write methods bind every column by name from OfiParametroIndModel and report the
 * outcome as a Portuguese status string rather than a row count. ObterClientePadraoOfi is a
 * standalone lookup of one column.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
	/// <summary>
	/// Declares no constructor, so instances use BaseModulo's parameterless one.
	/// </summary>
	public class OfiParametroIndModulo : BaseModulo
	{
        /// <summary>
        /// Returns GER_CLIENTE_PADRAO as text. The keys are bound as :empresa and :revenda, and no
        /// transaction is passed.
        /// </summary>
        public string ObterClientePadraoOfi(int empresa, int revenda)
        {
            var sql = $@"SELECT 
						GER_CLIENTE_PADRAO GerClientePadrao
					FROM OFI_PARAMETRO_IND 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda";

            return DbContext.ExecuteScalar<string>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// The SQL names only the Empresa and Revenda of identificadorRegistro, and the aliases
        /// match OfiParametroIndModel properties so the row maps by name.
        /// </summary>
        public OfiParametroIndModel ObterRegistroOfiParametroInd(OfiIndustrializacaoParametrosModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						GER_CLIENTE_PADRAO GerClientePadrao,
						GER_VEICULO_PADRAO GerVeiculoPadrao,
						GER_SERVICO_PADRAO GerServicoPadrao,
						GER_USUARIO_MSG GerUsuarioMsg,
						GER_TRIBUTACAO_MP GerTributacaoMp,
						GER_TOT_HORAS_MECANICO GerTotHorasMecanico,
						GER_PER_CUSTO GerPerCusto,
						PRD_FORMULA_CUSTEIO PrdFormulaCusteio,
						PRD_TIPO_COMERCIALIZACAO PrdTipoComercializacao,
						PRD_CATEGORIA_VEI PrdCategoriaVei,
						PRD_SITUACAO_VEI PrdSituacaoVei,
						PRD_ALIQUOTA_IPI PrdAliquotaIpi,
						PRD_TRIBUTACAO_FRETE PrdTributacaoFrete,
						PRD_TRIBUTACAO_SEGURO PrdTributacaoSeguro,
						PRD_TRIBUTACAO_VEICULO PrdTributacaoVeiculo,
						PRD_TRIBUTACAO_OPCIONAIS PrdTributacaoOpcionais,
						TRF_MARCA TrfMarca,
						TRF_GRUPO TrfGrupo,
						TRF_GRUPO_DESCONTO TrfGrupoDesconto,
						TRF_ALIQUOTA_IPI TrfAliquotaIpi,
						TRF_CODIGO_TRIBUTACAO_E TrfCodigoTributacaoE,
						TRF_CODIGO_TRIBUTACAO_S TrfCodigoTributacaoS,
						TRF_UNIDADE_MEDIDA TrfUnidadeMedida,
						TRF_CATEGORIA_PECA TrfCategoriaPeca,
						TRF_SITUACAO_VEI TrfSituacaoVei,
						DEV_VEI_TRANSACAO DevVeiTransacao,
						DEV_VEI_CONDICAO DevVeiCondicao,
						DEV_VEI_VIA_TRANSPORTE DevVeiViaTransporte,
						DEV_VEI_MODELO_NF DevVeiModeloNf,
						DEV_VEI_SERIE DevVeiSerie,
						DEV_PEC_TRANSACAO DevPecTransacao,
						DEV_PEC_CONDICAO DevPecCondicao,
						DEV_PEC_VIA_TRANSPORTE DevPecViaTransporte,
						DEV_PEC_MODELO_NF DevPecModeloNf,
						DEV_PEC_SERIE DevPecSerie,
						GER_TIPO_APONTAMENTO GerTipoApontamento
					FROM OFI_PARAMETRO_IND 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda";

			return DbContext.Obter<OfiParametroIndModel>(sql, identificadorRegistro, transaction);
		}

        public string SalvarOfiParametroInd(OfiParametroIndModel registro, IDbTransaction transaction = null)
        {
            var identificadorRegistro = new OfiIndustrializacaoParametrosModel
            {
                Empresa = registro.Empresa,
                Revenda = registro.Revenda,
            };

            // Reading inside the same transaction lets the check see a row inserted earlier in
            // that transaction that is not yet committed.
            var registroBanco = this.ObterRegistroOfiParametroInd(identificadorRegistro, transaction);
            if (registroBanco is not null)
            {
                // The identifier is built from the record's own keys, so the update's WHERE finds
                // the same row that it writes.
                return this.AlteraRegistroOfiParametroInd(registro, identificadorRegistro, transaction);
            }

            return this.CriaRegistroOfiParametroInd(registro, transaction);
        }

        /// <summary>
        /// Returns the success message when Execute reports at least one affected row, otherwise
        /// the message that nothing was saved. Database errors are not caught here and reach the
        /// caller as thrown.
        /// </summary>
        public string CriaRegistroOfiParametroInd(OfiParametroIndModel registro, IDbTransaction transaction = null)
		{
			var sql =
			@"INSERT INTO OFI_PARAMETRO_IND (
			EMPRESA,
			REVENDA,
			GER_CLIENTE_PADRAO,
			GER_VEICULO_PADRAO,
			GER_SERVICO_PADRAO,
			GER_USUARIO_MSG,
			GER_TRIBUTACAO_MP,
			GER_TOT_HORAS_MECANICO,
			GER_PER_CUSTO,
			PRD_FORMULA_CUSTEIO,
			PRD_TIPO_COMERCIALIZACAO,
			PRD_CATEGORIA_VEI,
			PRD_SITUACAO_VEI,
			PRD_ALIQUOTA_IPI,
			PRD_TRIBUTACAO_FRETE,
			PRD_TRIBUTACAO_SEGURO,
			PRD_TRIBUTACAO_VEICULO,
			PRD_TRIBUTACAO_OPCIONAIS,
			TRF_MARCA,
			TRF_GRUPO,
			TRF_GRUPO_DESCONTO,
			TRF_ALIQUOTA_IPI,
			TRF_CODIGO_TRIBUTACAO_E,
			TRF_CODIGO_TRIBUTACAO_S,
			TRF_UNIDADE_MEDIDA,
			TRF_CATEGORIA_PECA,
			TRF_SITUACAO_VEI,
			DEV_VEI_TRANSACAO,
			DEV_VEI_CONDICAO,
			DEV_VEI_VIA_TRANSPORTE,
			DEV_VEI_MODELO_NF,
			DEV_VEI_SERIE,
			DEV_PEC_TRANSACAO,
			DEV_PEC_CONDICAO,
			DEV_PEC_VIA_TRANSPORTE,
			DEV_PEC_MODELO_NF,
			DEV_PEC_SERIE,
			GER_TIPO_APONTAMENTO)
			VALUES (
			:Empresa,
			:Revenda,
			:GerClientePadrao,
			:GerVeiculoPadrao,
			:GerServicoPadrao,
			:GerUsuarioMsg,
			:GerTributacaoMp,
			:GerTotHorasMecanico,
			:GerPerCusto,
			:PrdFormulaCusteio,
			:PrdTipoComercializacao,
			:PrdCategoriaVei,
			:PrdSituacaoVei,
			:PrdAliquotaIpi,
			:PrdTributacaoFrete,
			:PrdTributacaoSeguro,
			:PrdTributacaoVeiculo,
			:PrdTributacaoOpcionais,
			:TrfMarca,
			:TrfGrupo,
			:TrfGrupoDesconto,
			:TrfAliquotaIpi,
			:TrfCodigoTributacaoE,
			:TrfCodigoTributacaoS,
			:TrfUnidadeMedida,
			:TrfCategoriaPeca,
			:TrfSituacaoVei,
			:DevVeiTransacao,
			:DevVeiCondicao,
			:DevVeiViaTransporte,
			:DevVeiModeloNf,
			:DevVeiSerie,
			:DevPecTransacao,
			:DevPecCondicao,
			:DevPecViaTransporte,
			:DevPecModeloNf,
			:DevPecSerie,
			:GerTipoApontamento)";

			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroOfiParametroInd(OfiParametroIndModel registro, OfiIndustrializacaoParametrosModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET rewrites EMPRESA and REVENDA from the record, while WHERE binds the separate
			// :OriginalEmpresa and :OriginalRevenda. The row is therefore located by its
			// identifier, and it moves to new keys when the two differ.
			var sql =
			@"UPDATE OFI_PARAMETRO_IND SET 
				EMPRESA = :Empresa,
				REVENDA = :Revenda,
				GER_CLIENTE_PADRAO = :GerClientePadrao,
				GER_VEICULO_PADRAO = :GerVeiculoPadrao,
				GER_SERVICO_PADRAO = :GerServicoPadrao,
				GER_USUARIO_MSG = :GerUsuarioMsg,
				GER_TRIBUTACAO_MP = :GerTributacaoMp,
				GER_TOT_HORAS_MECANICO = :GerTotHorasMecanico,
				GER_PER_CUSTO = :GerPerCusto,
				PRD_FORMULA_CUSTEIO = :PrdFormulaCusteio,
				PRD_TIPO_COMERCIALIZACAO = :PrdTipoComercializacao,
				PRD_CATEGORIA_VEI = :PrdCategoriaVei,
				PRD_SITUACAO_VEI = :PrdSituacaoVei,
				PRD_ALIQUOTA_IPI = :PrdAliquotaIpi,
				PRD_TRIBUTACAO_FRETE = :PrdTributacaoFrete,
				PRD_TRIBUTACAO_SEGURO = :PrdTributacaoSeguro,
				PRD_TRIBUTACAO_VEICULO = :PrdTributacaoVeiculo,
				PRD_TRIBUTACAO_OPCIONAIS = :PrdTributacaoOpcionais,
				TRF_MARCA = :TrfMarca,
				TRF_GRUPO = :TrfGrupo,
				TRF_GRUPO_DESCONTO = :TrfGrupoDesconto,
				TRF_ALIQUOTA_IPI = :TrfAliquotaIpi,
				TRF_CODIGO_TRIBUTACAO_E = :TrfCodigoTributacaoE,
				TRF_CODIGO_TRIBUTACAO_S = :TrfCodigoTributacaoS,
				TRF_UNIDADE_MEDIDA = :TrfUnidadeMedida,
				TRF_CATEGORIA_PECA = :TrfCategoriaPeca,
				TRF_SITUACAO_VEI = :TrfSituacaoVei,
				DEV_VEI_TRANSACAO = :DevVeiTransacao,
				DEV_VEI_CONDICAO = :DevVeiCondicao,
				DEV_VEI_VIA_TRANSPORTE = :DevVeiViaTransporte,
				DEV_VEI_MODELO_NF = :DevVeiModeloNf,
				DEV_VEI_SERIE = :DevVeiSerie,
				DEV_PEC_TRANSACAO = :DevPecTransacao,
				DEV_PEC_CONDICAO = :DevPecCondicao,
				DEV_PEC_VIA_TRANSPORTE = :DevPecViaTransporte,
				DEV_PEC_MODELO_NF = :DevPecModeloNf,
				DEV_PEC_SERIE = :DevPecSerie,
				GER_TIPO_APONTAMENTO = :GerTipoApontamento
			WHERE
				EMPRESA = :OriginalEmpresa
			AND REVENDA = :OriginalRevenda";

			try
			{

				// The combined parameter object is built from both the record and the identifier,
				// so one statement can bind the new values and the original keys.
				if (DbContext.Execute(sql, new OfiParametroIndUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				// Zero affected rows is reported as a message, not as an error.
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException. The message holds the table name
				// followed by the full text of the inner exception, including its stack trace.
				throw new BeltaroException(
					"Erro ao atualizar registro na tabela 'OFI_PARAMETRO_IND'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
					""
				);
			}
		}


    }
}
