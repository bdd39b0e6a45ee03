/*
 * Tag kinds numbered 0 to 5, with Unknown at 0.
 */
using System;

namespace IxbeVo.Api.Thrift.Serivce {
    public enum TagType {
        Unknown = 0,
        Category = 1,
        Area = 2,
        Type = 3,
        Nature = 4,
        Theme = 5
    }
}
