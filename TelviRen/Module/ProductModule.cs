/*
 * Builds the product list by creating a new ProductHelper and awaiting the result of its
 * ProductList call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviRen.Mock;
using TelviRen.ViewModules;

namespace TelviRen.Module
{
    public static class ProductModule
    {
        public static async Task<List<ProductDetail>> BuildProjectList()
        {
            return await new ProductHelper().ProductList();
        }
    }
}
