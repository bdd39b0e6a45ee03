var img_svrab=["http://i1.xxbh.net/","http://i2.xxbh.net/"];
