/*
 * Stores and reads the year-and-model price rows of a vehicle package in VEI_PACOTE_ANO, and
 * decides whether a package is still in force on a given date. Post, Put and Delete pass the model
 * or request object so its properties fill the :name parameters. Get inlines its values instead,
 * escaping text through TextoSql. VerificaPacoteIsValid reads through DbContext and reduces the
 * matching rows to their latest validity date.
 */
namespace MelveLin.Veiculo.Modulo
{
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.DTO.Requests.Veiculo;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using MelveLin.Utils.Enums;
    using System;

    public class VeiPacoteAnoModulo : BaseModulo
    {
        /// <summary>
        /// Mostrar is true only when the revenda's Marca equals the literal below exactly. Any
        /// other Marca, including the same letters in different case, gives false.
        /// </summary>
        public object InputsVisiveis(int empresa, int revenda)
        {
            GerRevendaModulo modulo = new GerRevendaModulo(empresa, revenda);

            return new
            {
                Mostrar = (modulo.Marca == "FORD" ? true : false)
            };
        }

        public VeiPacoteAnoModel[] Get(int empresa, string pacote)
        {
            // The aliases match VeiPacoteAnoModel property names so ObterLista can fill them. The
            // company number is written as a quoted literal, and the package text goes through
            // TextoSql.
            string getString = @"select EMPRESA        as Empresa,
                                  PACOTE         as Pacote,
                                  ANO_MODELO     as AnoModelo,
                                  VERSAO_VEICULO as VersaoVeiculo,
                                  TIPO_PINTURA   as TipoPintura,
                                  TIPO_PRECO     as TipoPreco,
                                  DTA_EMISSAO    as DataEmissao,
                                  DTA_VALIDADE   as DataValidade,
                                  VAL_PACOTE     as ValPacote
                                  from VEI_PACOTE_ANO where EMPRESA = '" + empresa.ToString() + 
                                  "' and PACOTE = '"   + TextoSql(pacote) + "'";

            return Conexao.GetInstance().ObterLista<VeiPacoteAnoModel>(getString).ToArray();
        }

        /// <summary>
        /// Doubles every apostrophe so the value stays inside a single-quoted SQL literal, e.g. O'X
        /// becomes O''X. Null is handled as no text.
        /// </summary>
        private static string TextoSql(string valor)
        {
            return (valor ?? string.Empty).Replace("'", "''");
        }

        public void Post(VeiPacoteAnoModel pacoteAno)
        {
            // Both dates are cut to midnight before the insert, so stored rows carry no time of
            // day and later exact-match lookups by date compare whole days.
            pacoteAno.DataEmissao = pacoteAno.DataEmissao.Date;
            pacoteAno.DataValidade = pacoteAno.DataValidade.Date;

            string postString = @"insert into VEI_PACOTE_ANO  (EMPRESA, PACOTE, ANO_MODELO, VERSAO_VEICULO, TIPO_PINTURA, TIPO_PRECO, DTA_EMISSAO, DTA_VALIDADE, VAL_PACOTE) 
                        values (:Empresa, :Pacote, :AnoModelo, :VersaoVeiculo, :TipoPintura, :TipoPreco, :DataEmissao, :DataValidade, :ValPacote)";
            Conexao.GetInstance().Execute(postString, pacoteAno); 
        }

        public void Delete(VeiPacoteAnoModel pacoteAno)
        {
            // A row is removed only when all nine columns equal the model's values, dates and
            // VAL_PACOTE included. If none match, nothing is deleted.
            string deleteString = @"delete from VEI_PACOTE_ANO where 
                                EMPRESA        = :Empresa and
                                PACOTE         = :Pacote and
                                ANO_MODELO     = :AnoModelo and
                                VERSAO_VEICULO = :VersaoVeiculo and
                                TIPO_PINTURA   = :TipoPintura and
                                TIPO_PRECO     = :TipoPreco and
                                DTA_EMISSAO    = :DataEmissao and
                                DTA_VALIDADE   = :DataValidade and
                                VAL_PACOTE     = :ValPacote";

            Conexao.GetInstance().Execute(deleteString, pacoteAno);
        }

        public void Put(VeiPacoteAnoRequest pacoteAnoResponse)
        {
            pacoteAnoResponse.DataEmissao = pacoteAnoResponse.DataEmissao.Date;
            pacoteAnoResponse.DataValidade = pacoteAnoResponse.DataValidade.Date;

            // The Alt* parameters carry the row's key as it was before editing, so the WHERE finds
            // the old row while SET writes the new values. EMPRESA and PACOTE never change here.
            string putString = @"update VEI_PACOTE_ANO set 
                                ANO_MODELO     = :AnoModelo,
                                VERSAO_VEICULO = :VersaoVeiculo,
                                TIPO_PINTURA   = :TipoPintura,
                                TIPO_PRECO     = :TipoPreco,
                                DTA_EMISSAO    = :DataEmissao,
                                DTA_VALIDADE   = :DataValidade,
                                VAL_PACOTE     = :ValPacote 
                            where 
                                PACOTE         = :Pacote and
                                EMPRESA        = :Empresa and
                                ANO_MODELO     = :AltAnoModelo and
                                VERSAO_VEICULO = :AltVersaoVeiculo and
                                TIPO_PINTURA   = :AltTipoPintura and
                                TIPO_PRECO     = :AltTipoPreco and
                                DTA_EMISSAO    = :AltDataEmissao";

            Conexao.GetInstance().Execute(putString, pacoteAnoResponse);
        }

        //Ao salvar um veiculo, pegar o pacote de precificação do mesmo ano e modelo e confirmar se a data de validade ainda é valida.
        //Deram o nome dessa regra de: Verificação do Pacote.
        public bool VerificaPacoteIsValid(int empresa, string pacote, int anoModelo, string tipoPintura, string tipoPreco, DateTime dtaProcessamento)
        {
            // MAX ignores VERSAO_VEICULO, so the latest validity across all versions with the same
            // package, year, paint and price type is tested. With no matching row MAX yields null.
            string statement = @"SELECT MAX(DTA_VALIDADE) DtaValidade 
                                  FROM VEI_PACOTE_ANO 
                                  WHERE EMPRESA      = :empresa
                                    AND PACOTE       = :pacote
                                    AND ANO_MODELO   = :anoModelo
                                    AND TIPO_PINTURA = :tipoPintura
                                    AND TIPO_PRECO   = :tipoPreco";

            var resulta = DbContext.ObterScalar<DateTime?>(statement,
                new { empresa, pacote, anoModelo, tipoPintura, tipoPreco });

            // Null means no price row exists, which counts as invalid. The comparison includes
            // time: a validity stored at midnight, against a dtaProcessamento later that same day,
            // gives false.
            if (resulta != null)
            {
                if (resulta >= dtaProcessamento)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
