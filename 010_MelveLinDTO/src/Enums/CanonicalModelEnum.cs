using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// Description: Modelos de Dados Canônicos.
    /// Remarks: Modelo de Dados Canônico (MDC) são as salvaguardas de informações que os parceiros precisam respeitar para manter a integridade de dados na representação de entidades e seus relacionamentos
    /// </summary>
	public enum CanonicalModelEnum {
        /// <summary>
        /// Zero is kept as Undefined so an unset value never falls on a real model kind.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The lower-case names look like the kind's text form; renaming a member would change that
        /// text, and renumbering would change stored values.
        /// </summary>
        feedback = 1,
        fulfillmentstatus = 2,
        stock = 3,
        order = 4,
        orderpayments = 5,
        orderpaymentstatus = 6,
        price = 7,
        product = 8,
        sku = 9,
        location = 10,
        pricekit = 11,
        productkit = 12,
        skukit = 13,
        stockkit = 14,
        carrierordernotify = 15,
        ordertreatment = 16,
        orderexception = 17
    }
}
