var servs=[{name:'t1',host:'t1.imanhua.com'},{name:'t2',host:'t2.imanhua.com'}];
