/*
 * Answers requests for the string type with "String1", "String2" and so on, counting separately in
 * each generator instance; any other request gets NoSpecimen.
 */
using System;
using AutoFixture.Kernel;

namespace AutoFixture {
    internal class NumericSuffixStringGenerator : ISpecimenBuilder {
        /// <summary>
        /// How many strings this instance has produced; it starts at zero.
        /// </summary>
        private int sequence;

        public NumericSuffixStringGenerator() {
            this.sequence = 0;
        }

        //先此处进行条件判断，判断请求的类型是否可以处理
        //此处处理为生成一个‘string + sequence’唯一的字符串给数据传输实体（DTO）
        //object request 在某次生成传输对象属性中的值传入的参数中的类型
        public object Create(object request, ISpecimenContext context) {
            var seedingType = request as Type;
            if(seedingType != null && seedingType == typeof(string)) {
                // The count goes up before it is used, so the first string is "String1".
                this.sequence++;
                return "String" + this.sequence;
            }
            return new NoSpecimen();
        }
    }
}
